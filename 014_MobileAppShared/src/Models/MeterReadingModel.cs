/*
 * Wraps one MeterReading for list display with preformatted date, reading and type strings, and
 * bolds the row when the reading date is today.
 */
using System;
using MobileApp.Shared.Extensions;
using MobileApp.Shared.ViewModels;
using CYVETO.Api.PublicInterface.Models;
using Xamarin.Forms;

namespace MobileApp.Shared.Models
{
    public class MeterReadingModel : BaseViewModel
    {
        DateTime dateTime;

        public MeterReadingModel(MeterReading reading)
        {
            // A missing date becomes DateTime.MinValue, which never equals today, so such rows are
            // not bold.
            dateTime = reading.Date.GetValueOrDefault();
            Date = reading.Date.ToDisplayDate();
            Reading = reading.Reading.ToString();
            Type = reading.Type.ToDisplayValue();
        }

        public string Type { get; set; }
        public string Reading { get; set; }
        public string Date { get; set; }
        public FontAttributes FontAttributes { get { return dateTime.Date.Equals(DateTime.Today) ? FontAttributes.Bold : FontAttributes.None; } }
    }
}
