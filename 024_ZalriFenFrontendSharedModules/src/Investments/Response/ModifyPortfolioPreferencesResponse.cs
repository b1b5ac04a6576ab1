/*
 * Response to the portfolio preference change; it adds nothing to ResponseWithMessageBase.
 */
using QuaroNo.Response;

namespace ZalriFen.Frontend.Shared.Modules.Investments.Response
{
    public class ModifyPortfolioPreferencesResponse : ResponseWithMessageBase<GeneralResultCode>
    {
    }
}
