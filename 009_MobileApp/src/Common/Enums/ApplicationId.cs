/*
 * Application ids; Undefined is zero, the default of an unset value.
 */
namespace MobileApp.Common.Enums
{
    public enum ApplicationId
    {
        Undefined = 0,
        Telrevio = 1,
        Obdavio = 2,
        MelsaRen = 3,
        TelmeRix = 4
    }
}
