/*
 * Payment method codes; None comes first, so it is the default value.
 */
namespace ValtaTra.Engage.Models.DirectDebit
{
    public enum PaymentMethod
    {
        None,
        CRDCARD,
        DIRECT
    }
}
