/*
 * This is the start reply of the daily limit signing, and it adds nothing to its base.
 */
using ZalriFen.Frontend.Shared.Communication.Response;

namespace ZalriFen.Frontend.Shared.Modules.Settings.Responses.About
{
    public class ModifyDailyLimitSignStartResponse : ScaSignStartResponseBase
    {        
    }
}
