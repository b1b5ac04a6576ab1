/*
 * Five website URL strings, each null until set; nothing here checks their format.
 */
using QuaroNo.Models;

namespace ZalriFen.Frontend.Shared.Modules.LoginPKI.Models
{
    public class WebsiteUrlsModel : ModelBase
    {
        public string UrlFaq { get; set; }
        public string UrlAppointment { get; set; }
        public string UrlFindOffice { get; set; }
        public string UrlInstantPaymentInfo { get; set; }
        public string UrlLimitsInfo { get; set; }
    }
}
