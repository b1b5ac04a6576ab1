/*
 * This is the finish step of signing a daily limit change; every field comes from
 * ScaSignFinishRequestBase.
 */
using ZalriFen.Frontend.Shared.Communication.Request;

namespace ZalriFen.Frontend.Shared.Modules.Settings.Requests.About
{
    public class ModifyDailyLimitSignFinishRequest : ScaSignFinishRequestBase
    {
    }
}
