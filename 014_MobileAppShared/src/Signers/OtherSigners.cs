/*
 * Documents, biometric log-in, instant payments and stored transfers (the older, non-SCA way) are
 * signed through the same two-step BaseSigner flow. Prepare stores the inputs, SignStart sends
 * them with the installation file and keeps the start response, and FinishSigning returns that
 * response with the PIN and method. What follows a successful finish differs per signer. It may be
 * a refresh of the document count or the profile before the confirmation. For stored transfers it
 * is either a navigator given by the caller or a confirmation built from per-transfer signing
 * statuses. SigningStatusInfo is public and static so that the SCA stored-transfer signer can
 * reuse it.
 */
using MobileApp.Shared.Localization;
using MobileApp.Shared.Managers;
using MobileApp.Shared.Models.Authentication;
using MobileApp.Shared.Models.Common;
using MobileApp.Shared.Models.Navigation;
using MobileApp.Shared.Services;
using ZalriFen.Frontend.Shared.Modules.Authentication.Enums;
using ZalriFen.Frontend.Shared.Modules.Documents.Models;
using ZalriFen.Frontend.Shared.Modules.Documents.Responses;
using ZalriFen.Frontend.Shared.Modules.Settings.Responses.Biometric;
using ZalriFen.Frontend.Shared.Modules.StoredTransfers.Enums;
using ZalriFen.Frontend.Shared.Modules.StoredTransfers.Models;
using ZalriFen.Frontend.Shared.Modules.StoredTransfers.Response;

namespace MobileApp.Shared.Signers;

/// <summary>
/// A document the bank asks to sign; signed from the list, the confirmation returns to the list.
/// </summary>
public class DocumentSigner(IDocumentService documentService, IDocumentManager documentManager) : BaseSigner, IDocumentSigner
{
    /// <summary>
    /// Set by Prepare. _isListSigning only decides which page the confirmation returns to.
    /// </summary>
    private DocumentInfoModel _document;
    private bool _isListSigning;
    private SignDocumentSignStartResponse _signStartResponse;

    public void Prepare(DocumentInfoModel document, bool isListSigning)
    {
        _document = document;
        _isListSigning = isListSigning;
    }

    public override Task StartSigning() =>
        StartSigning(SignStart, AppResources.communication_document_sign_title, AuthenticationPageType.Document, () => _signStartResponse.AuthenticationModusPki);

    /// <summary>
    /// The document service takes the method before the PIN, the reverse order of the other
    /// services' finish calls.
    /// </summary>
    public override Task FinishSigning(string pin, AuthenticationMethod authenticationMethod) =>
        FinishSigning(() => documentService.SignDocumentSignFinish(_signStartResponse, authenticationMethod, pin), async _ =>
        {
            // Documents are counted again, and that call is awaited before the confirmation is
            // shown.
            await documentManager.CountDocuments();
            // When signing from the list, the relative route "../.." goes back two pages;
            // otherwise returnPath is null.
            await ShowConfirmation(AppResources.communication_documents_sign_confirmation_message, returnPath: _isListSigning ? "../.." : null);
        }, SignStart);

    /// <summary>
    /// No challenge is sent; the document model itself goes to the service.
    /// </summary>
    private Task<IControllerResult> SignStart() =>
        PerformSignStart(file => documentService.SignDocumentSignStart(_document, file.InstallationFileName, file.InstallationFileByteArray),
            response => _signStartResponse = response);
}

/// <summary>
/// Turning biometric log-in on: signed with the PIN, which the device then keeps.
/// </summary>
public class ProfileBiometricsSigner(ISettingsService settingsService, IProfileManager profileManager) : BaseSigner, IProfileBiometricsSigner
{
    /// <summary>
    /// Optional title. If Prepare was never called or was given null, StartSigning falls back to
    /// the default page title.
    /// </summary>
    private string _toggleDescription;
    private EnableBiometricAuthenticationSignStartResponse _signStartResponse;

    public void Prepare(string toggleDescription)
    {
        _toggleDescription = toggleDescription;
    }

    public override Task StartSigning() =>
        StartSigning(SignStart, _toggleDescription ?? AppResources.profile_biometrics_enable_sign_page_title, AuthenticationPageType.EnableBiometricAuthentication, () => _signStartResponse.AuthenticationModusPki);

    public override Task FinishSigning(string pin, AuthenticationMethod authenticationMethod) =>
        FinishSigning(() => settingsService.EnableBiometricAuthenticationSignFinish(_signStartResponse, pin, authenticationMethod), async _ =>
        {
            // The profile is initialised again with true, and that call is awaited before the
            // confirmation is shown.
            await profileManager.InitProfile(true);
            await ShowConfirmation(AppResources.profile_biometrics_confirm);
        }, SignStart);

    private Task<IControllerResult> SignStart() =>
        PerformSignStart(file => settingsService.EnableBiometricAuthenticationSignStart(file.InstallationFileName, file.InstallationFileByteArray),
            response => _signStartResponse = response);
}

/// <summary>
/// Turning instant payments on: signed with the PIN; the profile is fetched again after.
/// </summary>
public class InstantPaymentSigner(ISettingsService settingsService, IProfileManager profileManager) : BaseSigner, IInstantPaymentSigner
{
    /// <summary>
    /// The start response is the only state, because this signing has no inputs and no Prepare.
    /// </summary>
    private ZalriFen.Frontend.Shared.Modules.Settings.Responses.InstantPayment.EnableInstantPaymentSignStartResponse _signStartResponse;

    public override Task StartSigning() =>
        StartSigning(SignStart, AppResources.profile_instant_payment_enable_sign_page_title, AuthenticationPageType.EnableInstantPayments, () => _signStartResponse.AuthenticationModusPki);

    public override Task FinishSigning(string pin, AuthenticationMethod authenticationMethod) =>
        FinishSigning(() => settingsService.EnableInstantPaymentSignFinish(_signStartResponse, pin, authenticationMethod), async _ =>
        {
            await profileManager.InitProfile(true);
            await ShowConfirmation(AppResources.profile_instant_payment_confirm);
        }, SignStart);

    private Task<IControllerResult> SignStart() =>
        PerformSignStart(file => settingsService.EnableInstantPaymentSignStart(file.InstallationFileName, file.InstallationFileByteArray),
            response => _signStartResponse = response);
}

/// <summary>
/// Stored transfers signed in the older way (PIN, or a card reader for the given card). After
/// signing, the given navigator goes on; without one, a confirmation tells how far each transfer got.
/// </summary>
[Obsolete("Please use IScaStoredTransferSigner")]
public class StoredTransferSigner(ITransferService transferService) : BaseSigner, IStoredTransferSigner, ITransferSigner
{
    /// <summary>
    /// Starts as an empty list rather than null, so the Count checks in StartSigning and
    /// ConfirmationMessage work even before Prepare.
    /// </summary>
    private List<StoredTransferModel> _transfers = [];
    private IPageNavigator _pageNavigator;
    private string _signCardPan;
    private DateTime _installationFileTime;

    /// <summary>
    /// Public and settable, unlike the private start fields of the other signers. SignStart sets
    /// it; the mode lambda and FinishSigning read it.
    /// </summary>
    public StoredTransferSignStartResponse SignStartResponse { get; set; }

    public void Prepare(IEnumerable<StoredTransferModel> transfers, IPageNavigator pageNavigator = null, string signCardPan = null)
    {
        // ToList builds a new list, so later changes to the caller's sequence do not reach the
        // signer. A null sequence throws here.
        _transfers = transfers.ToList();
        _pageNavigator = pageNavigator;
        _signCardPan = signCardPan;
    }

    public void Prepare(StoredTransferModel transfer, IPageNavigator pageNavigator = null, string signCardPan = null)
    {
        // This overload wraps the single transfer in a one-element collection, so Count is 1 and
        // the single-transfer texts are chosen.
        Prepare([transfer], pageNavigator, signCardPan);
    }

    public override Task StartSigning() =>
        StartSigning(SignStart, _transfers.Count == 1 ? AppResources.stored_transfer_signing_title_single : AppResources.stored_transfer_signing_title,
            AuthenticationPageType.StoredTransfers, () => SignStartResponse.AuthenticationModusPki);

    /// <summary>
    /// With a navigator, only the navigator runs after signing. Without one, the confirmation pairs
    /// the message with a status summary of the finish response.
    /// </summary>
    public override Task FinishSigning(string pin, AuthenticationMethod authenticationMethod) =>
        FinishSigning(() => transferService.StoredTransferSignFinish(SignStartResponse, pin, authenticationMethod), result =>
            _pageNavigator != null ? _pageNavigator.Navigate() : ShowConfirmation(ConfirmationMessage(), SigningStatusInfo(result.Response.StoredTransferSigningStatusses)), SignStart);

    private string ConfirmationMessage() =>
        _transfers.Count == 1 ? AppResources.stored_transfer_signed : AppResources.stored_transfers_signed;

    /// <summary>
    /// Fully signed when every transfer is; otherwise partly, for one transfer or several.
    /// </summary>
    public static string SigningStatusInfo(IDictionary<string, StoredTransferSigningStatus> statuses)
    {
        // Null or empty statuses give an empty string, so no status line is shown.
        if (statuses == null || statuses.Count == 0)
        {
            return string.Empty;
        }

        // Example: {a: FullySigned, b: FullySigned} gives the fully-signed text. {a: FullySigned,
        // b: any other status} falls through to the partial text.
        if (statuses.Values.All(status => status == StoredTransferSigningStatus.FullySigned))
        {
            return AppResources.transfer_signing_status_fully_signed;
        }

        // The single/multiple choice counts all entries, not only the unsigned ones. With one
        // entry that is not fully signed, the single text is chosen.
        return statuses.Count == 1 ? AppResources.transfer_signing_status_partially_signed_single : AppResources.transfer_signing_status_partially_signed_multiple;
    }

    private async Task<IControllerResult> SignStart()
    {
        return await PerformSignStart(file =>
        {
            // The installation file's own time is stored and sent with the transfers, so the start
            // request and the file carry one timestamp.
            _installationFileTime = file.CurrentTime;
            return transferService.StoredTransferSignStart(_transfers, _installationFileTime, file.InstallationFileName, file.InstallationFileByteArray, _signCardPan);
        }, response => SignStartResponse = response);
    }
}
