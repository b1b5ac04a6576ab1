/*
 * Test response to a simulated login; it adds no members to ResponseBase.
 */
using QuaroNo.Response;

namespace ZalriFen.Frontend.Shared.Modules.Testing.Response
{
    public class SimulateLoginResponse : ResponseBase
    {
    }
}
