/*
 * Abstract, empty root for method-specific sign start response parameters.
 */
using QuaroNo.Models;

namespace ZalriFen.Frontend.Shared.Communication.Response.SignParameters
{
    public abstract class SignStartResponseParametersBase : ModelBase
    {
    }
}
