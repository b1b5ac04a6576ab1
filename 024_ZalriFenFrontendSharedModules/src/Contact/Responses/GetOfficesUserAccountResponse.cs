/*
 * Same shape as GetAllOfficesResponse but answers the user-account request: result code, offices,
 * separate customer care center and message.
 */
using System.Collections.Generic;
using QuaroNo.Response;
using ZalriFen.Frontend.Shared.Modules.Contact.Models;

namespace ZalriFen.Frontend.Shared.Modules.Contact.Responses
{
    public class GetOfficesUserAccountResponse : ResponseBase<GeneralResultCode>
    {
        public List<OfficeInfoModel> Offices { get; set; }

        public OfficeInfoModel CustomerCareCenter { get; set; }

        public MessageModel Message { get; set; }
    }
}
