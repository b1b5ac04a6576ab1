/*
 * Abstract, empty root for method-specific sign start request parameters.
 */
using QuaroNo.Models;

namespace ZalriFen.Frontend.Shared.Communication.Request.SignParameters
{
    public abstract class SignStartRequestParametersBase : ModelBase
    {
    }
}
