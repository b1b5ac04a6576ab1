/*
 * Plain model that holds a selected PAN, a list of PANs, a decimal amount and a statement string.
 */
using System.Collections.Generic;

namespace ZalriFen.Frontend.Shared.Modules.Qr.Models.Bancontact
{
    public class QrTransferBancontactModel
    {
        public string SelectedPan { get; set; }
        public List<string> PanList { get; set; }
        public decimal Amount { get; set; }
        public string Statement { get; set; }
    }
}
