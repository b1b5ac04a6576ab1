/*
 * Abstract, empty root for method-specific sign finish response parameters.
 */
using QuaroNo.Models;

namespace ZalriFen.Frontend.Shared.Communication.Response.SignParameters
{
    public abstract class SignFinishResponseParametersBase : ModelBase
    {
    }
}
