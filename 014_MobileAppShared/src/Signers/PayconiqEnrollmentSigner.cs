/*
 * Runs a two-stage signing flow for a Payconiq enrollment. Prepare stores the intent data and the
 * bank account. StartSigning asks the service to start signing for that account with the
 * installation file, then opens the authentication page in the returned PKI mode. FinishSigning
 * sends the PIN and method with the stored start response and intent data, keeps the authorization
 * code and opens the confirmation page. The null! fields are set only by Prepare and
 * PerformSignStart, so Prepare must run before StartSigning and StartSigning before FinishSigning.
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
using MobileApp.Shared.Models.Startup;
using MobileApp.Shared.Services;
using MobileApp.Shared.Utils;
using MobileApp.Shared.Views.Phone.Authentication;
using MobileApp.Shared.Views.Phone.Common;
using MobileApp.Shared.Views.Phone.Payconiq;
using ZalriFen.Frontend.Shared.Modules.Authentication.Enums;
using ZalriFen.Frontend.Shared.Modules.BankAccount.Models;
using ZalriFen.Frontend.Shared.Modules.Payconiq.Responses;

namespace MobileApp.Shared.Signers;

public class PayconiqEnrollmentSigner(IPayconiqService payconiqService,
        IPayconiqEnrollmentManager payconiqEnrollmentManager)
    : BaseSigner, IPayconiqEnrollmentSigner
{
    private readonly IPayconiqService _payconiqService = payconiqService;
    private readonly IPayconiqEnrollmentManager _payconiqEnrollmentManager = payconiqEnrollmentManager;

    /// <summary>
    /// Holds the latest sign start response; StartSigning reads its AuthenticationModusPki and
    /// FinishSigning passes it back to the service.
    /// </summary>
    private PayconiqEnrollmentSignStartResponse _signStartResponse = null!;
    private PayconiqIntentDataModel _intentData = null!;
    private BankAccountModel _account = null!;

    public void Prepare(PayconiqIntentDataModel intentData,
        BankAccountModel account)
    {
        _intentData = intentData;
        _account = account;
    }

    public override async Task StartSigning()
    {
        try
        {
            DisplayUtils.HideInlineMessage();

            // Cleared before each attempt so that, if this attempt fails before FinishSigning
            // stores a new code, no code from an earlier enrollment is left in the manager.
            _payconiqEnrollmentManager.AuthorizationCode = string.Empty;

            var result = await PerformSignStart();

            if (!result.HasError)
            {
                var authenticationPageNavigator = new PageNavigator<AuthenticationPage>()
                    .AddParameter("title", AppResources.payconiq_enrollment_title)
                    .AddParameter("type", AuthenticationPageType.PayconiqEnrollment)
                    .AddParameter("authenticationMode", _signStartResponse.AuthenticationModusPki);

                await this.GetDispatcher().DispatchAsync(() => authenticationPageNavigator.Navigate());
            }
        }
        catch (BlockInstallationException e)
        {
            UserService.BlockInstallation();
            HandleException(e);
        }
        catch (AuthenticationFailedException e)
        {
            // A new sign start replaces _signStartResponse. If that restart fails, a plain
            // Exception is thrown; otherwise the original exception is rethrown. Either way the
            // exception leaves this method, because an exception raised inside a catch block is
            // not handled by the other catch clauses of the same try.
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

    public override async Task FinishSigning(string pin,
        AuthenticationMethod authenticationMethod)
    {
        try
        {
            var result = await _payconiqService.PayconiqEnrollmentFinishSign(_signStartResponse,
                _intentData,
                pin,
                authenticationMethod);

            // Stored before the error check, so the manager also receives the message of a failed
            // finish.
            _payconiqEnrollmentManager.Message = result.Response.Message;

            if (result.HasError)
            {
                return;
            }

            _payconiqEnrollmentManager.AuthorizationCode = result.Response.AuthorizationCode;

            var confirmationPageNavigator = new PageNavigator<ConfirmationPage>()
                .AddParameter("type", ConfirmationPageType.Payconiq)
                .AddParameter("message", AppResources.payconiq_enrollment_success)
                .AddParameter("iconsource", "icon_check_large")
                .AddParameter("action", AppResources.general_ready);

            await this.GetDispatcher().DispatchAsync(() => confirmationPageNavigator.Navigate());
            // Runs only after the dispatched navigation has been awaited, so the confirmation page
            // is already shown when the stack is cleared against the bank account selection page
            // type.
            NavigationUtils.ClearNavigationStack(typeof(PayconiqEnrollmentSelectBankAccountPage));
        }
        catch (BlockInstallationException e)
        {
            UserService.BlockInstallation();
            HandleException(e);
        }
        catch (AuthenticationFailedException e)
        {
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

    private async Task<IControllerResult> PerformSignStart()
    {
        var infoInstallationFile = await UserService.GetInfoInstallationFile();
        // If the installation file cannot be read, its message is shown and that result is
        // returned without calling the service, which leaves _signStartResponse unchanged.
        if (infoInstallationFile.HasError)
        {
            await infoInstallationFile.ShowControllerResultMessage();

            return infoInstallationFile;
        }

        var signStartResponse = await _payconiqService.PayconiqEnrollmentStartSign(_account,
            infoInstallationFile.InstallationFileName,
            infoInstallationFile.InstallationFileByteArray);

        if (signStartResponse.HasError)
        {
            await signStartResponse.ShowControllerResultMessage();
        }

        // Assigned whether or not the start failed, so callers must decide by HasError on the
        // returned result rather than by this field.
        _signStartResponse = signStartResponse.Response;

        return signStartResponse;
    }
}
