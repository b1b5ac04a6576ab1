/*
 * Pairs the user-info model with its own result code, so callers check that code before reading
 * the model.
 */
using QuaroNo.Response;
using ZalriFen.Frontend.Shared.Modules.OnBoarding.Enums;
using ZalriFen.Frontend.Shared.Modules.OnBoarding.Models;

namespace ZalriFen.Frontend.Shared.Modules.OnBoarding.Responses
{
    public class GetItsMeUserInfoResponse : ResponseWithMessageBase<GetItsMeUserInfoResultCode>
    {
        public ItsMeUserInfoModel ItsMeUserInfoModel { get; set; }
    }
}
