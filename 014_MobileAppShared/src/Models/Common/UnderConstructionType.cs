/*
 * Single member, so PaymentFiles is 0 and also the default value.
 */
namespace MobileApp.Shared.Models.Common
{
    public enum UnderConstructionType
    {
        PaymentFiles,
    }
}
