/*
 * Runs a two-stage signing flow for a list of payment files. Prepare stores the list and hands it
 * to the manager. StartSigning starts signing with the installation file and opens the
 * authentication page. FinishSigning sends the PIN with the stored start response. On success it
 * builds a status text from each file's signing status and opens the confirmation page, then
 * resets the manager; on failure it goes back one page and shows the error.
 */
using DrameLix.Extensions;
using MobileApp.Shared.Extensions;
using MobileApp.Shared.Localization;
using MobileApp.Shared.Managers;
using MobileApp.Shared.Models.Authentication;
using MobileApp.Shared.Models.Common;
using MobileApp.Shared.Models.Confirmation;
using MobileApp.Shared.Models.Error;
using MobileApp.Shared.Models.Navigation;
using MobileApp.Shared.Services;
using MobileApp.Shared.Utils;
using MobileApp.Shared.Views.Phone.Authentication;
using MobileApp.Shared.Views.Phone.Common;
using MobileApp.Shared.Views.Phone.Payment;
using ZalriFen.Frontend.Shared.Modules.Authentication.Enums;
using ZalriFen.Frontend.Shared.Modules.PaymentFiles.Enums;
using ZalriFen.Frontend.Shared.Modules.PaymentFiles.Models;
using ZalriFen.Frontend.Shared.Modules.PaymentFiles.Responses;

namespace MobileApp.Shared.Signers;

public class PaymentFileSigner(IPaymentService paymentService,
        IPaymentFileManager paymentFileManager)
    : BaseSigner, IPaymentFileSigner
{
    private readonly IPaymentService _paymentService = paymentService;
    private readonly IPaymentFileManager _paymentFileManager = paymentFileManager;

    private SignPaymentFilesSignStartResponse _signStartResponse = null!;
    private List<PaymentFileModel> _paymentFiles = null!;

    public void Prepare(List<PaymentFileModel> paymentFiles)
    {
        _paymentFiles = paymentFiles;

        // The same list feeds the sign start request and the singular or plural confirmation text,
        // and is also handed to the manager as PaymentFilesForAction.
        _paymentFileManager.PaymentFilesForAction = paymentFiles;
    }

    public override async Task StartSigning()
    {
        try
        {
            DisplayUtils.HideInlineMessage();

            var result = await PerformSignStart();

            if (!result.HasError)
            {
                await new PageNavigator<AuthenticationPage>()
                    .AddParameter("title", AppResources.paymentfiles_sign_title)
                    .AddParameter("type", AuthenticationPageType.PaymentFile)
                    .AddParameter("authenticationMode", _signStartResponse.AuthenticationModusPki)
                    .Navigate();
            }

            // Runs on both paths, after the navigation when the start succeeded.
            await result.ShowControllerResultMessage();
        }
        catch (BlockInstallationException e)
        {
            UserService.BlockInstallation();
            HandleException(e);
        }
        catch (Exception e)
        {
            // This method has no AuthenticationFailedException clause, so that failure reaches
            // HandleException here instead of triggering a restart.
            HandleException(e);
        }
    }

    public override async Task FinishSigning(string pin,
        AuthenticationMethod authenticationMethod)
    {
        try
        {
            var result = await _paymentService.PaymentFileSignFinish(_signStartResponse,
                authenticationMethod,
                pin);

            if (!result.HasError)
            {
                var signingStatusInfo = string.Empty;

                if (result.Response?.PaymentFilesSigningStatuses != null)
                {
                    var signingStatuses = result.Response.PaymentFilesSigningStatuses.Values.ToList();

                    // For example, two FullySigned statuses with IsDailyLimitExceeded true give
                    // the fully-signed-but-not-executed text. A single status that is not
                    // FullySigned gives the single partial text. Three statuses with one not
                    // FullySigned give the multiple text. An empty dictionary counts as fully
                    // signed because All is true on no elements, and a null dictionary leaves the
                    // info empty.
                    if (signingStatuses.All(x => x == PaymentFileSigningStatus.FullySigned))
                    {
                        signingStatusInfo = result.Response.IsDailyLimitExceeded
                            ? AppResources.payment_file_signing_status_fully_signed_but_not_executed
                            : AppResources.payment_file_signing_status_fully_signed;
                    }
                    else if(signingStatuses.Count == 1)
                    {
                        signingStatusInfo = AppResources.payment_file_signing_status_partially_signed_single;
                    }
                    else
                    {
                        signingStatusInfo = AppResources.payment_file_signing_status_partially_signed_multiple;
                    }
                }

                // Navigation, reset and stack clearing run in this order inside one dispatched
                // callback, so the manager is reset only after the confirmation page has opened.
                await this.GetDispatcher().DispatchAsync(async () =>
                {
                    // The main message is singular or plural by the number of prepared files, not
                    // by the number of returned statuses.
                    await new PageNavigator<ConfirmationPage>()
                        .AddParameter("type", ConfirmationPageType.Default)
                        .AddParameter("message",
                            _paymentFiles.Count == 1
                                ? AppResources.paymentfiles_sign_confirmed_single
                                : AppResources.paymentfiles_sign_confirmed)
                        .AddParameter("info", signingStatusInfo)
                        .AddParameter("iconsource", "icon_check_large")
                        .AddParameter("action", AppResources.general_close)
                        .AddParameter("returnpath", "../")
                        .Navigate();
                    _paymentFileManager.Reset();
                    NavigationUtils.ClearNavigationStack(typeof(PaymentFilesOverviewPage));
                });

                return;
            }

            // On failure, Shell navigates back one level from the current route before the error
            // message is shown.
            await Shell.Current.GoToAsync("../");

            await result.ShowControllerResultMessage();
        }
        catch (BlockInstallationException e)
        {
            UserService.BlockInstallation();
            HandleException(e);
        }
        catch (AuthenticationFailedException e)
        {
            // Refreshes _signStartResponse, then throws a plain Exception if the restart failed or
            // rethrows the original one; neither is caught by the clause below.
            var result = await PerformSignStart();

            if (result.HasError)
            {
                throw new Exception();
            }

            throw;
        }
        catch (Exception e)
        {
            HandleException(e);
        }
    }

    /// <summary>
    /// Returns the installation file error without calling the service; otherwise stores the start
    /// response even when the result has an error.
    /// </summary>
    private async Task<IControllerResult> PerformSignStart()
    {
        var infoInstallationFile = await UserService.GetInfoInstallationFile();
        if (infoInstallationFile.HasError)
        {
            await infoInstallationFile.ShowControllerResultMessage();

            return infoInstallationFile;
        }

        var signStartResponse = await _paymentService.PaymentFileSignStart(_paymentFiles,
            infoInstallationFile.InstallationFileName,
            infoInstallationFile.InstallationFileByteArray);

        if (signStartResponse.HasError)
        {
            await signStartResponse.ShowControllerResultMessage();
        }

        _signStartResponse = signStartResponse.Response;

        return signStartResponse;
    }
}
