/*
 * Holds app-wide values: font family names picked per platform, interface and chart colours,
 * gender labels, API settings with the signed-in user, and secure-storage key names. The
 * APPPROPERTIES statics are mutable and shared, written during login and read by the request code.
 */
using System.Net.Http;
using Xamarin.Forms;

public class FONTS 
{
    /// <summary>
    /// On iOS only the family name is used; on other platforms the string holds the font file name
    /// before '#' and the family name after it. Evaluated once, when the class is first used.
    /// </summary>
    public static string FontAwesome = (Device.RuntimePlatform == "iOS") ? "Font Awesome 5 Free" : "FontAwesome.otf#Font Awesome 5 Free Solid";
    public static string Noir = (Device.RuntimePlatform == "iOS") ? "Noir Std" : "Noir.otf#Noir Std Semi Bold";
}
public class GENDER
{
    public const string Male = "Male";
    public const string Female = "Female";
}

public class COLORS
{
    public static Color DarkBlue = Color.FromHex("#1b496b");
    public static Color Blue = Color.FromHex("#52a4f2");
    public static Color Turquoise = Color.FromHex("#a3ced4");
    public static Color DarkGray = Color.FromHex("#888888");
    public static Color Gray = Color.FromHex("#CCCCCC");
    public static Color MidGray = Color.FromHex("#EAEAEA");
    public static Color LightGray = Color.FromHex("#F0F0F0");
    public static Color Red = Color.FromHex("EC1C24");
    public static Color Green = Color.FromHex("8BC53F");
}

public class CHARTCOLOR
{
    public static string LNP = "#0095DA";
    public static string Labor = "#E53440";
    public static string Greens = "#39B54A";
    public static string NationParty = "#00704A";
    public static string OneNation = "#FF6633";
    public static string UAP = "#FFED00";
    public static string Swinger = "#0AA9AC";
    public static string IndependentOther = "#2D5979";
    public static string Default = "#E3E8E9";
    public static string PalmerUnited = "#FFED00";
}
public class APPPROPERTIES
{
    public const string apiAuthCode = "YOUR_API_AUTH_CODE";
    /// <summary>
    /// Read from the CANVASS_API_URL environment variable, falling back to a fixed base; each
    /// request path is appended to it.
    /// </summary>
    public static string apiUrl = System.Environment.GetEnvironmentVariable("CANVASS_API_URL") ?? "https://api.campaign.example";
    public static string userName;
    public static string userID;
    public static bool isForceUpdate = false;
}

/// <summary>
/// AuthData stores the raw token JSON and AppData stores the user name, both written by Auth.Login.
/// </summary>
public class SECURESTORAGE
{
    public const string AuthData = "AuthData";
    public const string AppData = "AppData";
    public const string TokenId = "TokenId";
    public const string APIURL = "APIURL";
}
