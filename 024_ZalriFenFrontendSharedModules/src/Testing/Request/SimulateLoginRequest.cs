/*
 * Test request that simulates a login; it adds no members to RequestBase.
 */
using System.ComponentModel.DataAnnotations;
using QuaroNo.Request;

namespace ZalriFen.Frontend.Shared.Modules.Testing.Request
{
    public class SimulateLoginRequest : RequestBase
    {
    }
}
