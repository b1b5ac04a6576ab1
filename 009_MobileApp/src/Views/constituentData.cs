/*
 * Holds static, process-wide state: two contactitems lists and an update flag. Nothing here
 * initialises them, so both lists start null and the flag false.
 */
using Microcharts;
using MobileApp.Models;
using MobileApp.Models.Base;
using MobileApp.Models.Json;
using MobileApp.Partials;
using Newtonsoft.Json;
using SkiaSharp;
using System.Collections.Generic;
using System.Net.Http;
using Xamarin.Forms;

namespace MobileApp.Views
{
    public class constituentData
    {
        public static List<contactitems> contactItem { get; set; }
        public static List<contactitems> removedItem { get; set; }
        public static bool isUpdated { get; set; }
    }
}
