using MobileApp.Shared.Extensions;
using MobileApp.Shared.Localization;
using MobileApp.Shared.Models.Authentication;
using MobileApp.Shared.Models.Common;
using MobileApp.Shared.Models.Confirmation;
using MobileApp.Shared.Models.Error;
using MobileApp.Shared.Models.Navigation;
using MobileApp.Shared.Services;
using MobileApp.Shared.Utils;
using MobileApp.Shared.Views.Phone.Common;
using DrameLix.Error;
using DrameLix.Extensions;
using DrameLix.Util;
using ZalriFen.Frontend.Shared.Modules.Authentication.Enums;

namespace MobileApp.Shared.Signers;

/// <summary>
/// The two steps every signing goes through: StartSigning asks the server for a challenge (sending
/// this device's installation file) and opens the authentication page; FinishSigning signs the
/// challenge with the PIN the user typed there. A wrong PIN starts a fresh challenge and is passed on
/// to the authentication page; a blocked installation is removed from the device.
/// </summary>
public abstract class BaseSigner : ISigner
{
    protected IUserService UserService => DependencyUtils.GetDependency<IUserService>();

    public abstract Task StartSigning();

    public abstract Task FinishSigning(string pin, AuthenticationMethod authenticationMethod);

    protected void HandleException(Exception exception)
    {
        DependencyUtils.GetDependency<IErrorProcessor>()?.HandleException(exception);
    }

    /// <summary>
    /// The sign start of a signer: fetches the installation file and hands it to the start call.
    /// Either failure is shown; the start's result (also a failed one) is given to store.
    /// </summary>
    protected async Task<IControllerResult> PerformSignStart<T>(Func<InfoInstallationFile, Task<ControllerResult<T>>> signStart, Action<T> store)
    {
        var infoInstallationFile = await UserService.GetInfoInstallationFile();
        if (infoInstallationFile.HasError)
        {
            await infoInstallationFile.ShowControllerResultMessage();

            return infoInstallationFile;
        }

        var signStartResponse = await signStart(infoInstallationFile);
        if (signStartResponse.HasError)
        {
            await signStartResponse.ShowControllerResultMessage();
        }

        store(signStartResponse.Response);

        return signStartResponse;
    }

    /// <summary>
    /// StartSigning of a signer: the sign start, then the authentication page when it succeeded.
    /// </summary>
    protected async Task StartSigning(Func<Task<IControllerResult>> performSignStart, string title, AuthenticationPageType type, Func<AuthenticationModus> authenticationMode)
    {
        try
        {
            DisplayUtils.HideInlineMessage();

            var result = await performSignStart();

            if (!result.HasError)
            {
                await NavigationUtils.OpenAuthenticationPage(title, type, authenticationMode());
            }
        }
        catch (BlockInstallationException e)
        {
            UserService.BlockInstallation();
            HandleException(e);
        }
        catch (Exception e)
        {
            HandleException(e);
        }
    }

    /// <summary>
    /// FinishSigning of a signer: the sign finish, then onSuccess; a failed finish steps back off the
    /// authentication page and shows why. A wrong PIN fetches a new challenge and is rethrown for the
    /// authentication page.
    /// </summary>
    protected async Task FinishSigning<T>(Func<Task<ControllerResult<T>>> signFinish, Func<ControllerResult<T>, Task> onSuccess, Func<Task<IControllerResult>> performSignStart)
    {
        try
        {
            var result = await signFinish();

            if (!result.HasError)
            {
                await onSuccess(result);
                return;
            }

            await NavigationUtils.Navigate("../");
            await result.ShowControllerResultMessage();
        }
        catch (BlockInstallationException e)
        {
            UserService.BlockInstallation();
            HandleException(e);
        }
        catch (AuthenticationFailedException)
        {
            var result = await performSignStart();

            if (result.HasError)
            {
                throw new Exception(result.Message);
            }

            throw;
        }
        catch (Exception e)
        {
            HandleException(e);
        }
    }

    /// <summary>
    /// The confirmation page closing a signing; returnPath is where its button goes (null: back to
    /// the start of the tab).
    /// </summary>
    protected Task ShowConfirmation(string message, string info = null, string returnPath = null, ConfirmationPageType type = ConfirmationPageType.Default)
    {
        var navigator = new PageNavigator<ConfirmationPage>()
            .AddParameter("type", type)
            .AddParameter("message", message)
            .AddParameter("info", info ?? string.Empty)
            .AddParameter("iconsource", "icon_check_large")
            .AddParameter("action", AppResources.general_close)
            .AddParameter("returnpath", returnPath);

        return this.GetDispatcher().DispatchAsync(() => navigator.Navigate());
    }
}
