/*
 * Lists the payment execution rules; an unset value defaults to None.
 */
namespace ZalriFen.Frontend.Shared.Modules.XS2A.Enums
{
    public enum XS2APaymentExecutionRule
    {
        None,
        Following,
        Preceeding
    }
}
