namespace MobileApp.Shared.Models.Startup;

// What a link that opened the app carried (see Configuration/StartupConstants for the links and
// their query parameters). Kept in the preferences under AppConstants.MEM_KEY_*_DATA until used.

/// <summary>
/// A third party (PSD2) asks for access or a payment: the SCA session to sign.
/// </summary>
public class Xs2aIntentDataModel
{
    public string ScaSessionToken { get; set; }
}

/// <summary>
/// Payconiq asks for an enrolment; the answer goes back to RedirectUri with State.
/// </summary>
public class PayconiqIntentDataModel
{
    public string State { get; set; }

    public string RedirectUri { get; set; }
}

/// <summary>
/// A log-in through the Conectus partner: its token.
/// </summary>
public class ConectusIntentDataModel
{
    public string Token { get; set; }
}

/// <summary>
/// A Bancontact payment link (BEP… schemes): the whole link, handed to the server as it is.
/// </summary>
public class BancontactIntentDataModel
{
    public string DeepLink { get; set; }
}

/// <summary>
/// itsme came back: the reference of its session and what it was for.
/// </summary>
public class ItsMeIntentDataModel
{
    public string ReferenceId { get; set; }

    public string Action { get; set; }
}
