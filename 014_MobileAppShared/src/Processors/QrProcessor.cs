using MobileApp.Shared.Models.Qr;
using DrameLix.Util;
using ZalriFen.Frontend.Shared.Modules.Registration.Enums;

namespace MobileApp.Shared.Processors;

/// <summary>
/// Reads registration QR codes: "key=value" pairs separated by '&amp;' or ';', optionally after a link
/// and '?'. The subscription number (key "subscription" or "abonnement", with or without "nr" or
/// "number") and the installation number with its check digit ("installation" or "installatie")
/// must both be there and valid; otherwise the code is not a registration code (null).
/// </summary>
public class QrProcessor : IQrProcessor
{
    public RegistrationQrCode ParseOnlineRegistrationQr(string rawData)
    {
        return Parse(rawData, RegistrationType.OnlineAtSelvezo);
    }

    public RegistrationQrCode ParseOfficeRegistrationQr(string rawData)
    {
        return Parse(rawData, RegistrationType.Office);
    }

    [Obsolete("Legacy implementation for parsing QR codes. Please use ParseOfficeRegistrationQr() instead.")]
    public RegistratieVestigingQrModel ParseToRegistratieVestigingQr(string rawData)
    {
        var code = ParseOfficeRegistrationQr(rawData);
        return code == null ? null : new RegistratieVestigingQrModel { AbonnementNummer = code.SubscriptionNumber, InstallatieNummer = code.InstallationNumber };
    }

    private static RegistrationQrCode Parse(string rawData, RegistrationType registrationType)
    {
        if (string.IsNullOrWhiteSpace(rawData))
        {
            return null;
        }

        var query = rawData.Contains('?') ? rawData[(rawData.IndexOf('?') + 1)..] : rawData;
        string subscription = null;
        string installation = null;

        foreach (var pair in query.Split(['&', ';'], StringSplitOptions.RemoveEmptyEntries))
        {
            var parts = pair.Split('=', 2);
            if (parts.Length != 2)
            {
                continue;
            }

            var key = parts[0].Trim().ToLowerInvariant();
            var value = Uri.UnescapeDataString(parts[1].Trim());
            if (key.StartsWith("subscription") || key.StartsWith("abonnement"))
            {
                subscription = value;
            }
            else if (key.StartsWith("installation") || key.StartsWith("installatie"))
            {
                installation = value;
            }
        }

        if (!UtilFormatting.IsSubscriptionNumber(subscription) || !UtilFormatting.IsValidInstallationNumber(installation))
        {
            return null;
        }

        return new RegistrationQrCode
        {
            RegistrationType = registrationType,
            SubscriptionNumber = UtilFormatting.Unformat(subscription),
            InstallationNumber = UtilFormatting.Unformat(installation)
        };
    }
}
