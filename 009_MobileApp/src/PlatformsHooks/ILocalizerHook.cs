/*
 * Platform hook exposing a current CultureInfo for localization.
 */
using System.Globalization;

namespace MobileApp.PlatformsHooks;

public interface ILocalizerHook
{
    CultureInfo CurrentCultureInfo { get; }
}
