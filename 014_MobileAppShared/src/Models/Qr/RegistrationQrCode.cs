using ZalriFen.Frontend.Shared.Modules.Registration.Enums;

namespace MobileApp.Shared.Models.Qr;

/// <summary>
/// The activation codes a registration QR code carries (web banking: online; a branch: office).
/// </summary>
public class RegistrationQrCode
{
    public RegistrationType RegistrationType { get; set; }

    public string SubscriptionNumber { get; set; }

    public string InstallationNumber { get; set; }
}

/// <summary>
/// The office registration QR code as the older flow reads it.
/// </summary>
public class RegistratieVestigingQrModel
{
    public string AbonnementNummer { get; set; }

    public string InstallatieNummer { get; set; }
}
