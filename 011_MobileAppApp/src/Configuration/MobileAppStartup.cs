using System.Globalization;
using DrameLix.Communication.Http;
using QuaroNo.Serialization.Json;
using Environment = DrameLix.Session.Environment;

namespace MobileApp.App.Configuration;

/// <summary>
/// The environment this build of the app runs in and the settings of the one server endpoint it
/// posts every controller call to.
/// </summary>
public static class MobileAppStartup
{
    /// <summary>
    /// The server's address (no address of the bank's own servers is in the sources). The setting
    /// BANK_SERVER_URL points the app at another server, e.g. the stand-in one.
    /// </summary>
    public const string ServerUrl = "https://mobile.bank.example/";

    /// <summary>
    /// A released build runs in production; the setting BANK_ENVIRONMENT names another environment
    /// (Local for a server on this machine).
    /// </summary>
    public static Environment GetEnvironment()
    {
        return Enum.TryParse(System.Environment.GetEnvironmentVariable("BANK_ENVIRONMENT"), true, out Environment environment) ? environment : Environment.Productie;
    }

    /// <summary>
    /// The endpoint's settings: JSON with the known types, a time-out of 30 s, HTTPS required but
    /// for the Local environment, no certificate pinning (no certificate is in the sources).
    /// </summary>
    public static MobileHttpConfig GetConfig(Environment environment)
    {
        return new MobileHttpConfig
        {
            Url = new Uri(System.Environment.GetEnvironmentVariable("BANK_SERVER_URL") ?? ServerUrl),
            Timeout = 30000,
            RequireHttps = environment != Environment.Local,
            EnableCertificatePinning = false,
            AllowedCertificates = [],
            SerializationProvider = new JsonSerializationProvider(),
            CultureInfo = CultureInfo.CurrentUICulture
        };
    }
}
