/*
 * Card networks, with Undefined as the default zero value.
 */
namespace MobileApp.Models
{
    public enum CardType
    {
        Undefined,
        MasterCard,
        Visa,
        AmericanExpress,
        Discover,
        JCB,
        Mir
    }
}
