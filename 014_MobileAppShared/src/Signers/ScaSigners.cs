/*
 * Signing under strong customer authentication goes through ScaSigner. SetSignObject sets the
 * object and clears any earlier start, and GetScaSignConfig asks which methods are allowed. Each
 * Start method fetches the installation file and calls the subclass's SignStart with
 * method-specific parameters; the matching Finish method calls SignFinish and, on success,
 * OnSigned. Each subclass supplies the three service calls, the title, the challenge and the
 * follow-up, and wraps its typed service results with AsBase so the base class only sees base
 * response types. When a step fails, the result's message is shown and null or nothing is returned
 * instead of an exception.
 */
using MobileApp.Shared.Extensions;
using MobileApp.Shared.Localization;
using MobileApp.Shared.Managers;
using MobileApp.Shared.Models.Common;
using MobileApp.Shared.Models.Confirmation;
using MobileApp.Shared.Models.Navigation;
using MobileApp.Shared.Models.ScaSigning;
using MobileApp.Shared.Services;
using MobileApp.Shared.Utils;
using MobileApp.Shared.Views.Phone.Common;
using DrameLix.Extensions;
using ZalriFen.Frontend.Shared.Communication.Request.SignParameters;
using ZalriFen.Frontend.Shared.Communication.Response;
using ZalriFen.Frontend.Shared.Communication.Response.SignParameters;
using ZalriFen.Frontend.Shared.Modules.Authentication.Enums;
using ZalriFen.Frontend.Shared.Modules.MobilePayment.Models;
using ZalriFen.Frontend.Shared.Modules.StoredTransfers.Models;

namespace MobileApp.Shared.Signers;

/// <summary>
/// Strong customer authentication of one kind of sign object: the methods allowed, a start with the
/// chosen method (PKI: a challenge for the PIN; UCR: a challenge for the card reader; itsme: a link)
/// and a finish with the answer. Messages of failed steps are shown; a wrong PIN and a blocked
/// installation are thrown as by every signing step.
/// </summary>
public abstract class ScaSigner<TSignObject>(IUserService userService) : IScaSigner where TSignObject : class, ISignObject
{
    /// <summary>
    /// Set only through SetSignObject. Subclasses mostly read it without null checks, so it must be
    /// set before the other calls.
    /// </summary>
    protected TSignObject SignObject { get; private set; }

    public abstract string Title { get; }

    /// <summary>
    /// The response of the last start, set by Start even when that start failed. It is null right
    /// after SetSignObject.
    /// </summary>
    public ScaSignStartResponseBase? SignStartResponse { get; private set; }

    public void SetSignObject(ISignObject signObject)
    {
        // A direct cast, so a sign object of another type throws InvalidCastException here rather
        // than later.
        SignObject = (TSignObject)signObject;
        // Clearing the start response keeps a start made for a previous object from being taken
        // for this one.
        SignStartResponse = null;
    }

    public async Task<ScaSignGetConfigResponseBase> GetScaSignConfig()
    {
        var result = await GetConfig();
        if (result.HasError)
        {
            // On error the message is shown here and null is returned, so callers must treat null
            // as no configuration.
            await result.ShowControllerResultMessage();
            return null;
        }

        return result.Response;
    }

    public async Task<PkiSignStartResponseParameters> StartPkiSigning()
    {
        // The challenge is computed at each start over the current sign object. The result is null
        // when Start failed or when the response parameters are not the PKI kind.
        return (await Start(new PkiSignStartRequestParameters { ClientCalculatedChallenge = Challenge() }))?.SignStartResponseParameters as PkiSignStartResponseParameters;
    }

    public async Task<UcrSignStartResponseParameters> StartUcrSigning(string pan)
    {
        // Same as PKI, plus the Pan of the card chosen for the reader.
        return (await Start(new UcrSignStartRequestParameters { ClientCalculatedChallenge = Challenge(), SelectedPan = pan }))?.SignStartResponseParameters as UcrSignStartResponseParameters;
    }

    public async Task<ItsmeSignStartResponseParameters> StartItsmeSigning()
    {
        // itsme gets no client challenge; only an empty parameter object is sent.
        return (await Start(new ItsmeSignStartRequestParameters()))?.SignStartResponseParameters as ItsmeSignStartResponseParameters;
    }

    public Task FinishPkiSigning(PkiSignFinishRequestParameters parameters, bool usedBiometrics)
    {
        // Biometric and PIN share the PKI finish and differ only in the method reported: true
        // sends Biometric, false sends Pin.
        return Finish(usedBiometrics ? AuthenticationMethod.Biometric : AuthenticationMethod.Pin, parameters);
    }

    public Task FinishUcrSigning(UcrSignFinishRequestParameters parameters)
    {
        // The card reader finish always reports UcrM2.
        return Finish(AuthenticationMethod.UcrM2, parameters);
    }

    public Task FinishItsmeSigning(ItsmeSignFinishRequestParameters parameters)
    {
        return Finish(AuthenticationMethod.Itsme, parameters);
    }

    protected abstract Task<ControllerResult<ScaSignGetConfigResponseBase>> GetConfig();

    protected abstract Task<ControllerResult<ScaSignStartResponseBase>> SignStart(Models.Authentication.InfoInstallationFile infoInstallationFile, SignStartRequestParametersBase parameters);

    protected abstract Task<ControllerResult<ScaSignFinishResponseBase>> SignFinish(AuthenticationMethod authenticationMethod, SignFinishRequestParametersBase parameters);

    /// <summary>
    /// What follows a successful signing.
    /// </summary>
    protected abstract Task OnSigned(ScaSignFinishResponseBase response);

    /// <summary>
    /// The challenge the client calculates over the sign object (for PKI and UCR).
    /// </summary>
    protected abstract string Challenge();

    /// <summary>
    /// A result of a derived response type as one of its base type.
    /// </summary>
    protected static ControllerResult<TBase> AsBase<TBase, T>(ControllerResult<T> result) where T : TBase
    {
        // A ControllerResult<T> cannot be used directly as a ControllerResult<TBase>, so the
        // response and five status fields are copied into a new result. The constraint T : TBase
        // is what lets Response be assigned.
        return new ControllerResult<TBase>
        {
            Response = result.Response,
            HasError = result.HasError,
            Title = result.Title,
            Message = result.Message,
            WidgetType = result.WidgetType,
            DisplayType = result.DisplayType
        };
    }

    private async Task<ScaSignStartResponseBase> Start(SignStartRequestParametersBase parameters)
    {
        // The installation file is fetched first. If that fails, its message is shown and no sign
        // start is sent.
        var infoInstallationFile = await userService.GetInfoInstallationFile();
        if (infoInstallationFile.HasError)
        {
            await infoInstallationFile.ShowControllerResultMessage();
            return null;
        }

        var result = await SignStart(infoInstallationFile, parameters);
        if (result.HasError)
        {
            await result.ShowControllerResultMessage();
        }

        // Assigned before the error check, so after a failed start SignStartResponse holds
        // whatever the failed result carried, while the caller gets null.
        SignStartResponse = result.Response;
        return result.HasError ? null : result.Response;
    }

    private async Task Finish(AuthenticationMethod authenticationMethod, SignFinishRequestParametersBase parameters)
    {
        // OnSigned runs only when the finish succeeds. A failed finish shows its message and
        // returns.
        var result = await SignFinish(authenticationMethod, parameters);
        if (result.HasError)
        {
            await result.ShowControllerResultMessage();
            return;
        }

        await OnSigned(result.Response);
    }
}

/// <summary>
/// Stored transfers (also a new transfer, once stored); the confirmation tells how far each got.
/// </summary>
public class ScaStoredTransferSigner(IUserService userService, ITransferService transferService, NorroTor.ISecurityApi securityApi)
    : ScaSigner<StoredTransfersSignObject>(userService)
{
    /// <summary>
    /// With no sign object, the ?. makes the comparison null == 1, which is false, so the plural
    /// title is shown.
    /// </summary>
    public override string Title => SignObject?.Transfers.Count == 1 ? AppResources.stored_transfer_signing_title_single : AppResources.stored_transfer_signing_title;

    protected override async Task<ControllerResult<ScaSignGetConfigResponseBase>> GetConfig() =>
        AsBase<ScaSignGetConfigResponseBase, ZalriFen.Frontend.Shared.Modules.StoredTransfers.Response.StoredTransferScaSignGetConfigResponse>(await transferService.StoredTransferScaSignGetConfig(SignObject.Transfers));

    protected override async Task<ControllerResult<ScaSignStartResponseBase>> SignStart(Models.Authentication.InfoInstallationFile infoInstallationFile, SignStartRequestParametersBase parameters) =>
        AsBase<ScaSignStartResponseBase, ZalriFen.Frontend.Shared.Modules.StoredTransfers.Response.StoredTransferScaSignStartResponse>(await transferService.StoredTransferScaSignStart(SignObject.Transfers, infoInstallationFile, parameters));

    protected override async Task<ControllerResult<ScaSignFinishResponseBase>> SignFinish(AuthenticationMethod authenticationMethod, SignFinishRequestParametersBase parameters) =>
        AsBase<ScaSignFinishResponseBase, ZalriFen.Frontend.Shared.Modules.StoredTransfers.Response.StoredTransferScaSignFinishResponse>(await transferService.StoredTransferScaSignFinish(authenticationMethod, parameters));

    protected override Task OnSigned(ScaSignFinishResponseBase response)
    {
        // If the finish info is not the stored-transfer kind, statuses is null and
        // SigningStatusInfo returns an empty string, so the page shows no status line.
        var statuses = (response.SignFinishInfo as StoredTransferSignFinishInfo)?.StoredTransferSigningStatuses;
        var message = SignObject.Transfers.Count == 1 ? AppResources.stored_transfer_signed : AppResources.stored_transfers_signed;
        var navigator = new PageNavigator<ConfirmationPage>()
            .AddParameter("type", ConfirmationPageType.Default)
            .AddParameter("message", message)
#pragma warning disable CS0618
            .AddParameter("info", StoredTransferSigner.SigningStatusInfo(statuses))
#pragma warning restore CS0618
            .AddParameter("iconsource", "icon_check_large")
            .AddParameter("action", AppResources.general_close);

        // Navigation is handed to DispatchAsync so it runs on the dispatcher's thread, and the
        // returned task completes once it has run.
        return this.GetDispatcher().DispatchAsync(() => navigator.Navigate());
    }

    /// <summary>
    /// Each transfer adds "HashedId:Amount" in list order, with the amount in invariant culture.
    /// For example, id h1 with amount 1234.5 gives "h1:1234.5" on any device, where a comma-decimal
    /// culture would otherwise give "h1:1234,5".
    /// </summary>
    protected override string Challenge() =>
        BaseService.CalculateChallenge(securityApi, SignObject.Transfers.Select(transfer => (object)(transfer.HashedId + ":" + transfer.Amount.ToString(System.Globalization.CultureInfo.InvariantCulture))).ToArray());
}

/// <summary>
/// A mobile payment; once signed, the payment manager follows it until the shop has its answer.
/// </summary>
public class ScaMobilePaymentSigner(IUserService userService, IMobilePaymentService mobilePaymentService, IBancontactManager bancontactManager, NorroTor.ISecurityApi securityApi)
    : ScaSigner<MobilePaymentSignObject>(userService)
{
    public override string Title => AppResources.bancontact_confirm_payment;

    protected override async Task<ControllerResult<ScaSignGetConfigResponseBase>> GetConfig() =>
        AsBase<ScaSignGetConfigResponseBase, ZalriFen.Frontend.Shared.Modules.MobilePayment.Responses.MobilePaymentSignGetConfigResponse>(await mobilePaymentService.MobilePaymentSignGetConfig(SignObject.PaymentHashedId));

    protected override async Task<ControllerResult<ScaSignStartResponseBase>> SignStart(Models.Authentication.InfoInstallationFile infoInstallationFile, SignStartRequestParametersBase parameters) =>
        AsBase<ScaSignStartResponseBase, ZalriFen.Frontend.Shared.Modules.MobilePayment.Responses.MobilePaymentSignStartResponse>(await mobilePaymentService.MobilePaymentSignStart(SignObject.PaymentHashedId, SignObject.CardHashedId, infoInstallationFile, parameters));

    protected override async Task<ControllerResult<ScaSignFinishResponseBase>> SignFinish(AuthenticationMethod authenticationMethod, SignFinishRequestParametersBase parameters) =>
        AsBase<ScaSignFinishResponseBase, ZalriFen.Frontend.Shared.Modules.MobilePayment.Responses.MobilePaymentSignFinishResponse>(await mobilePaymentService.MobilePaymentSignFinish(authenticationMethod, parameters));

    /// <summary>
    /// For this signer the follow-up is the payment manager polling the sign status.
    /// </summary>
    protected override Task OnSigned(ScaSignFinishResponseBase response) => bancontactManager.StartPollingSignStatus();

    /// <summary>
    /// The challenge covers the payment and card hashed ids, the same two values the start sends.
    /// </summary>
    protected override string Challenge() => BaseService.CalculateChallenge(securityApi, SignObject.PaymentHashedId, SignObject.CardHashedId);
}

/// <summary>
/// Showing the balances behind cards and accounts; afterwards the page that asked is shown again.
/// </summary>
public class ScaShowBalanceSigner(IUserService userService, IMobilePaymentService mobilePaymentService, IPaymentManager paymentManager, NorroTor.ISecurityApi securityApi)
    : ScaSigner<ShowBalanceSignObject>(userService)
{
    public override string Title => AppResources.authentication_signing;

    protected override async Task<ControllerResult<ScaSignGetConfigResponseBase>> GetConfig() =>
        AsBase<ScaSignGetConfigResponseBase, ZalriFen.Frontend.Shared.Modules.MobilePayment.Responses.ShowBalanceSignGetConfigResponse>(await mobilePaymentService.ShowBalanceSignGetConfig());

    protected override async Task<ControllerResult<ScaSignStartResponseBase>> SignStart(Models.Authentication.InfoInstallationFile infoInstallationFile, SignStartRequestParametersBase parameters) =>
        AsBase<ScaSignStartResponseBase, ZalriFen.Frontend.Shared.Modules.MobilePayment.Responses.ShowBalanceSignStartResponse>(await mobilePaymentService.ShowBalanceSignStart(SignObject.CardHashedIds, SignObject.BankAccountNumbers, infoInstallationFile, parameters));

    protected override async Task<ControllerResult<ScaSignFinishResponseBase>> SignFinish(AuthenticationMethod authenticationMethod, SignFinishRequestParametersBase parameters) =>
        AsBase<ScaSignFinishResponseBase, ZalriFen.Frontend.Shared.Modules.MobilePayment.Responses.ShowBalanceSignFinishResponse>(await mobilePaymentService.ShowBalanceSignFinish(authenticationMethod, parameters));

    protected override async Task OnSigned(ScaSignFinishResponseBase response)
    {
        // Cards from the finish info replace the payment manager's cards only when present;
        // balances are made visible either way.
        var info = response.SignFinishInfo as ShowBalanceSignFinishInfo;
        if (info?.Cards != null)
        {
            paymentManager.Cards = info.Cards;
        }

        paymentManager.AreBalancesVisible = true;

        await this.GetDispatcher().DispatchAsync(async () =>
        {
            // When the page that asked is known, the navigation stack is cleared relative to it
            // before ".." goes back one page.
            if (SignObject.InitiatorPage != null)
            {
                NavigationUtils.ClearNavigationStack(SignObject.InitiatorPage);
            }

            await Shell.Current.GoToAsync("..");
        });
    }

    /// <summary>
    /// Card ids come first, then account numbers, and a null list counts as empty. For example,
    /// cards [c1] with no accounts give a challenge over [c1] alone, the same lists the start
    /// sends.
    /// </summary>
    protected override string Challenge() =>
        BaseService.CalculateChallenge(securityApi, [.. SignObject.CardHashedIds ?? [], .. SignObject.BankAccountNumbers ?? []]);
}
