/*
 * Enumerates nine menu entries, from Dashboard through Logout, in declaration order.
 */
namespace MobileApp
{
    public enum MenuType
    {
        Dashboard,
        MyAccount,
        UsageDetails,
        Statements,
        Payment,
        RecurringPayments,
        InstantInvoice,
        ContactUs,
        Logout
    }
}
