/*
 * Blocks online transactions; it sends only base-class fields.
 */
using QuaroNo.Request;

namespace ZalriFen.Frontend.Shared.Modules.Settings.Requests.Security
{
    public class BlockOnlineTransactionsRequest : RequestBase
    {
    }
}
