/*
 * Request for the investments overview; it adds no fields to RequestBase.
 */
using QuaroNo.Request;

namespace ZalriFen.Frontend.Shared.Modules.Investments.Request
{
    public class GetInvestmentsOverviewRequest : RequestBase
    {
    }
}
