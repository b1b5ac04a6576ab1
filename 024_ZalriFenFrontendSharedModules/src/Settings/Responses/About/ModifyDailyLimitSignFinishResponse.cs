/*
 * This is the finish reply of the daily limit signing; all of its members come from
 * ScaSignFinishResponseBase.
 */
using ZalriFen.Frontend.Shared.Communication.Response;

namespace ZalriFen.Frontend.Shared.Modules.Settings.Responses.About
{
    public class ModifyDailyLimitSignFinishResponse : ScaSignFinishResponseBase
    {  
    }
}
