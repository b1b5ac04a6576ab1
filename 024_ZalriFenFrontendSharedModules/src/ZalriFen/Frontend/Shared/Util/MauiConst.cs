/*
 * Shared culture and base date values: MauiConst builds a new nl-BE CultureInfo and DateTime on
 * every read, while the obsolete XamarinConst creates them once in static fields.
 */
using System;
using System.Globalization;

namespace ZalriFen.Frontend.Shared.Util
{
    public class MauiConst
    {
        public static CultureInfo CurrentCulture => new CultureInfo("nl-BE");
        public static DateTime Basedate => new DateTime(1858, 11, 17, CurrentCulture.Calendar);
    }

    [Obsolete("Use MauiConst")]
    public class XamarinConst
    {
        public static CultureInfo CurrentCulture = new CultureInfo("nl-BE");

        public static DateTime Basedate = new DateTime(1858, 11, 17, CurrentCulture.Calendar);
    }
}
