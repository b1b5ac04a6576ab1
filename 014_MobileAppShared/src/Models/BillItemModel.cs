/*
 * Wraps one BillDetails record for list display, copying its references and a formatted date at
 * construction. FontAttributes makes the row bold when the bill date is today.
 */
using System;
using MobileApp.Shared.Extensions;
using MobileApp.Shared.ViewModels;
using CYVETO.Api.PublicInterface.Models;
using Xamarin.Forms;

namespace MobileApp.Shared.Models
{
    public class BillItemModel : BaseViewModel
    {
        DateTime dateTime;

        public BillItemModel(BillDetails billDetail)
        {
            dateTime = billDetail.BillDate;
            Date = billDetail.BillDate.ToDisplayDate();
            BillReference = billDetail.BillReference;
            DocumentReference = billDetail.DocumentReference;
            // Worked out once here, so assigning DocumentReference later does not change it; a
            // whitespace-only reference counts as absent.
            HasDocumentReference = !string.IsNullOrWhiteSpace(DocumentReference);
        }

        public string Date { get; set; }
        public string DocumentReference { get; set; }
        public string BillReference { get; set; }
        public bool HasDocumentReference { get; set; }
        public bool HasNoDocumentReference { get { return !HasDocumentReference; } }
        public FontAttributes FontAttributes { get { return dateTime.Date == DateTime.Today ? FontAttributes.Bold : FontAttributes.None; } }
    }
}
