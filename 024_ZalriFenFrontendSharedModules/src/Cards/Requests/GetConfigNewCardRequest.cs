/*
 * Request derived from RequestBase that declares no members of its own.
 */
using QuaroNo.Request;

namespace ZalriFen.Frontend.Shared.Modules.Cards.Requests
{
    public class GetConfigNewCardRequest : RequestBase
    {
    }
}
