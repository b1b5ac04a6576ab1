/*
 * Numbers the known applications, with zero reserved for Undefined.
 */
namespace MobileApp.Common.Enums
{
    public enum ApplicationIds
    {
        Undefined = 0,
        Telrevio = 1,
        Obdavio = 2,
        MelsaRen = 3,
        TelmeRix = 4
    }
}
