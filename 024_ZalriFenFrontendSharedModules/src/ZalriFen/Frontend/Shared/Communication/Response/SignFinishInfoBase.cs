/*
 * Abstract, empty base for extra information returned by sign finish.
 */
using QuaroNo.Models;

namespace ZalriFen.Frontend.Shared.Communication.Response
{
    public abstract class SignFinishInfoBase : ModelBase
    {
    }
}
