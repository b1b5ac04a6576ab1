/*
 * Holds shared constants: an nl-BE culture created anew on each read, a base date built with its
 * calendar, password mask characters and authentication image names.
 */
using System.Globalization;

namespace DrameLix.Util;

public class MauiConst
{
    public static CultureInfo CurrentCulture => new CultureInfo("nl-BE");

    public static DateTime Basedate => new DateTime(1858, 11, 17, CurrentCulture.Calendar);

    public const string CHAR_PASSWORD = "●";
    public const string CHAR_PASSWORD_PLACEHOLDER = ".";

    public const string IMG_AUTH_FINGERPRINT = "fingerprint_icon.png";
    public const string IMG_AUTH_FACE = "face_white.png";
}
