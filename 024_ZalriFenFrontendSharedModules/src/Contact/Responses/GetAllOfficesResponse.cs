/*
 * Result of the all-offices request: a general result code, the office list, a separate customer
 * care center entry and a message.
 */
using System.Collections.Generic;
using QuaroNo.Response;
using ZalriFen.Frontend.Shared.Modules.Contact.Models;

namespace ZalriFen.Frontend.Shared.Modules.Contact.Responses
{
    public class GetAllOfficesResponse : ResponseBase<GeneralResultCode>
    {
        public List<OfficeInfoModel> Offices { get; set; }

        public OfficeInfoModel CustomerCareCenter { get; set; }

        public MessageModel Message { get; set; }
    }
}
