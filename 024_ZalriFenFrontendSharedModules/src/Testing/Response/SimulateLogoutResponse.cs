/*
 * Test response to a simulated logout; it adds no members to ResponseBase.
 */
using QuaroNo.Response;

namespace ZalriFen.Frontend.Shared.Modules.Testing.Response
{
    public class SimulateLogoutResponse : ResponseBase
    {
    }
}
