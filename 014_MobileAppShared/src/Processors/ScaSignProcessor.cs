/*
 * Drives a signing with strong customer authentication across several pages. InitiateSigning gives
 * the sign object to the signer for the sign type, fetches the allowed methods, and then either
 * starts the only one or opens the method selection page. Each method has a start step, which
 * calls the signer and navigates to the next page, and a finish step, which sends the result
 * through a signer again. Every step resolves its signer anew by sign type. FinishPkiSigning reads
 * that signer's SignStartResponse, so it relies on the start step's state still being there.
 * StartItsmeSigning keeps the sign type and reference in preferences instead.
 */
using MobileApp.Shared.Configuration;
using MobileApp.Shared.Extensions;
using MobileApp.Shared.Localization;
using MobileApp.Shared.Managers;
using MobileApp.Shared.Models.Authentication;
using MobileApp.Shared.Models.Common;
using MobileApp.Shared.Models.Navigation;
using MobileApp.Shared.Models.ScaSigning;
using MobileApp.Shared.Services;
using MobileApp.Shared.Signers;
using MobileApp.Shared.Views.Phone.Authentication;
using MobileApp.Shared.Views.Phone.ScaSigning;
using DrameLix.Extensions;
using DrameLix.Logging;
using DrameLix.Util;
using Microsoft.Extensions.DependencyInjection;
using NorroTor;
using QuaroNo.Response;
using ZalriFen.Frontend.Shared.Communication.Request.SignParameters;
using ZalriFen.Frontend.Shared.Communication.Response.Enums;
using ZalriFen.Frontend.Shared.Modules.Authentication.Enums;
using ZalriFen.Frontend.Shared.Modules.Authentication.Models;
using ZalriFen.Frontend.Shared.Modules.Cards.Models;

namespace MobileApp.Shared.Processors;

/// <summary>
/// Leads a strong-customer-authentication signing: asks the server which methods it allows, goes
/// straight to the only one or lets the user choose, and for each method starts (authentication
/// page, card reader pages or the itsme app) and finishes (the PIN's signature, the card reader's
/// answer or itsme's reference).
/// </summary>
public class ScaSignProcessor(IServiceProvider services, IInstallationProcessor installationProcessor, ISecurityApi securityApi, ILogHandler logHandler,
    IAuthenticationManager authenticationManager) : IScaSignProcessor
{
    public bool IsScaSigningEnabled()
    {
        return PreferencesUtils.GetBool(AppConstants.FEATURE_FLAG_SCA_SIGNING);
    }

    public IScaSigner GetSigner(ScaSignType signType)
    {
        // Transfer and StoredTransfer share one signer. Any sign type not listed throws
        // ArgumentOutOfRangeException.
        return signType switch
        {
            ScaSignType.Transfer or ScaSignType.StoredTransfer => services.GetRequiredService<ScaStoredTransferSigner>(),
            ScaSignType.MobilePayment => services.GetRequiredService<ScaMobilePaymentSigner>(),
            ScaSignType.ShowBalance => services.GetRequiredService<ScaShowBalanceSigner>(),
            _ => throw new ArgumentOutOfRangeException(nameof(signType), signType, null)
        };
    }

    public async Task InitiateSigning(ScaSignType signType, ISignObject signObject)
    {
        var signer = GetSigner(signType);
        // The sign object goes to the signer before anything else, since every later step reaches
        // it only through the signer.
        signer.SetSignObject(signObject);

        var config = await signer.GetScaSignConfig();
        // A null configuration ends the signing here, without a message or navigation.
        if (config == null)
        {
            return;
        }

        var configuration = GetConfiguration(signType, config.AuthenticationConfigs, config.AuthenticationsMessage);
        // With exactly one method, the guards try PKI first, then UCR; anything else falls through
        // to StartItsmeSigning. With no method the server's message is shown, and with two or more
        // the user chooses.
        switch (configuration.MethodCount)
        {
            case 0:
                // The title comes from the server's message model and the text from the
                // configuration's copy of it. When the server sent no message, both are null.
                await new ControllerResult<object> { HasError = true, Title = config.AuthenticationsMessage?.Title, Message = configuration.Message, DisplayType = MessageDisplayType.POPUP }.ShowControllerResultMessage();
                break;
            case 1 when configuration.CanSignPki:
                await StartPkiSigning(signType, configuration.Pki.AuthenticationModus);
                break;
            case 1 when configuration.CanSignUcr:
                await StartUcrSigning(signType, configuration.Ucr.CardList);
                break;
            case 1:
                await StartItsmeSigning(signType);
                break;
            default:
                await Navigate(new PageNavigator<SignMethodSelectionPage>().AddParameter("configuration", configuration));
                break;
        }
    }

    /// <summary>
    /// The methods of the server's configuration that are allowed (UCR only with cards to use).
    /// </summary>
    public static SignMethodConfiguration GetConfiguration(ScaSignType signType, IEnumerable<ScaAuthenticationConfigModelBase> configs, MessageModel message)
    {
        // Null configs count as none, which leaves every method null.
        var all = configs?.ToList() ?? [];

        // Only the first allowed entry of each kind counts. UCR also needs a card, because
        // CardList?.Count > 0 is false for a null list: an allowed UCR entry with no cards leaves
        // Ucr null.
        return new SignMethodConfiguration
        {
            SignType = signType,
            Message = message?.Text,
            Pki = all.OfType<PkiScaAuthenticationConfigModel>().FirstOrDefault(pki => pki.ScaSigningPkiAuthenticationStatus == ScaSigningPkiAuthenticationStatus.Allowed),
            Ucr = all.OfType<UcrScaAuthenticationConfigModel>().FirstOrDefault(ucr => ucr.ScaSigningUcrAuthenticationStatus == ScaSigningUcrAuthenticationStatus.Allowed && ucr.CardList?.Count > 0),
            Itsme = all.OfType<ItsmeScaAuthenticationConfigModel>().FirstOrDefault(itsme => itsme.ScaSigningItsmeAuthenticationStatus == ScaSigningItsmeAuthenticationStatus.Allowed)
        };
    }

    public async Task StartPkiSigning(ScaSignType signType, AuthenticationModus authenticationModus)
    {
        var signer = GetSigner(signType);
        var parameters = await signer.StartPkiSigning();
        // A null start result ends the step without navigation.
        if (parameters == null)
        {
            return;
        }

        // Stored transfers get their own page type, and every other sign type uses the transfer
        // page type. The server's modus is used unless it is None, in which case the modus from
        // the configuration applies.
        await Navigate(new PageNavigator<AuthenticationPage>()
            .AddParameter("title", signer.Title)
            .AddParameter("type", signType == ScaSignType.StoredTransfer ? AuthenticationPageType.StoredTransfers : AuthenticationPageType.Transfer)
            .AddParameter("signType", signType)
            .AddParameter("authenticationMode", parameters.AuthenticationModusPki == AuthenticationModus.None ? authenticationModus : parameters.AuthenticationModusPki));
    }

    public Task StartUcrSigning(ScaSignType signType, List<CardInfoModel> cards)
    {
        return Navigate(new PageNavigator<UcrSelectionPage>()
            .AddParameter("signType", signType)
            .AddParameter("ucrCards", cards));
    }

    public async Task ContinueUcrSigning(ScaSignType signType, CardInfoModel card)
    {
        // The chosen card is stored before the request, so it stays set even when the start fails.
        authenticationManager.SelectedCard = card;

        var parameters = await GetSigner(signType).StartUcrSigning(card.Pan);
        if (parameters == null)
        {
            return;
        }

        await Navigate(new PageNavigator<UcrSignPage>()
            .AddParameter("signType", signType)
            .AddParameter("card", card)
            .AddParameter("display", parameters.Display));
    }

    /// <summary>
    /// Opens itsme; it comes back through a link with the reference, after which FinishItsmeSigning
    /// follows (the sign type is kept meanwhile).
    /// </summary>
    public async Task StartItsmeSigning(ScaSignType signType)
    {
        var parameters = await GetSigner(signType).StartItsmeSigning();
        if (parameters == null)
        {
            return;
        }

        // Both values go to preferences before the app is left, because the finish step arrives
        // later and must find them there. A null reference is stored as an empty string.
        PreferencesUtils.Set(AppConstants.MEM_KEY_SCA_SIGN_TYPE, signType.ToString());
        PreferencesUtils.Set(AppConstants.MEM_KEY_ITSME_REFERENCE_ID, parameters.ReferenceId ?? string.Empty);

        try
        {
            // If opening the URL throws, the error is logged and the failure page is shown. The
            // values stored above stay in preferences.
            await Launcher.Default.OpenAsync(parameters.Url);
        }
        catch (Exception exception)
        {
            logHandler.LogException(exception);
            await Navigate(new PageNavigator<ItsmeSignFailedPage>()
                .AddParameter("signType", signType)
                .AddParameter("errorMessage", AppResources.authentication_sca_signing_failed_itsme));
        }
    }

    /// <summary>
    /// Signs the signer's challenge with the private key, opened with the PIN.
    /// </summary>
    public Task FinishPkiSigning(ScaSignType signType, string pin, bool usedBiometrics)
    {
        var signer = GetSigner(signType);
        var currentUser = BaseService.GetCurrentUser();
        // The encrypted key from the start response's installation file is preferred over the
        // current user's stored key. If both are missing, null is passed on.
        var encryptedPrivateKey = signer.SignStartResponse?.InstallationFileResult?.User?.EncryptedPrivateKey ?? currentUser?.EncryptedPrivateKey;
        // The challenge comes from the signer's start response. With no current user,
        // IsOudePubliekeSleutel counts as false.
        var signature = installationProcessor.GetSignature(securityApi, logHandler, pin, signer.SignStartResponse?.Challenge, encryptedPrivateKey, currentUser?.IsOudePubliekeSleutel ?? false);

        return signer.FinishPkiSigning(new PkiSignFinishRequestParameters { Signature = signature }, usedBiometrics);
    }

    public Task FinishUcrSigning(ScaSignType signType, string responseCode, CardInfoModel card)
    {
        return GetSigner(signType).FinishUcrSigning(new UcrSignFinishRequestParameters { UcrResponse = responseCode });
    }

    public Task FinishItsmeSigning(ScaSignType signType, string referenceId)
    {
        // The stored reference is removed before the finish request, so it is gone even if that
        // request fails. The stored sign type is left in place.
        PreferencesUtils.Remove(AppConstants.MEM_KEY_ITSME_REFERENCE_ID);
        return GetSigner(signType).FinishItsmeSigning(new ItsmeSignFinishRequestParameters { ReferenceId = referenceId });
    }

    private Task Navigate<T>(PageNavigator<T> navigator) where T : Page
    {
        // Every navigation is handed to the dispatcher's DispatchAsync, and the returned task
        // finishes when the dispatched navigation does.
        return this.GetDispatcher().DispatchAsync(() => navigator.Navigate());
    }
}
