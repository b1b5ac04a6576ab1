/*
 * Answers GetSelvezoUrlsRequest with a result code, three link strings and a message; every use of
 * the three link properties is flagged as obsolete in favour of WebsiteUrlsModel.
 */
using System;
using QuaroNo.Response;

namespace ZalriFen.Frontend.Shared.Modules.Contact.Responses
{
    public class GetSelvezoUrlsResponse : ResponseBase<GeneralResultCode>
    {
        [Obsolete("Use WebsiteUrlsModel.UrlFaq")]
        public string UrlFaq { get; set; }

        [Obsolete("Use WebsiteUrlsModel.UrlAppointment")]
        public string UrlAppointment { get; set; }

        [Obsolete("Use WebsiteUrlsModel.UrlFindOffice")]
        public string UrlFindOffice { get; set; }

        public MessageModel Message { get; set; }
    }
}
