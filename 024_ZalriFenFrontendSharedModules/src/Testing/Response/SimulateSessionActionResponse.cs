/*
 * Test response to a simulated session action; it adds no members to ResponseBase.
 */
using QuaroNo.Response;

namespace ZalriFen.Frontend.Shared.Modules.Testing.Response
{
    public class SimulateSessionActionResponse : ResponseBase
    {
    }
}
