using System.Windows.Input;
using MobileApp.Shared.Utils;

namespace MobileApp.Shared.ViewModels.Logout;

/// <summary>
/// Screen shown after logout whose only action is restarting the app.
/// </summary>
public class LogoutLandingViewModel : BaseViewModel
{
    
    #region --- Properties ---
	
    private string _message;
    /// <summary>
    /// The message displayed after the restart
    /// </summary>
    public string Message
    {
        get => _message;
        set => SetProperty(ref _message, value);
    }

    /// <summary>
    /// Restart command
    /// </summary>
    public ICommand RestartCommand { get; }
    
    #endregion

    #region --- Constructor ---
    public LogoutLandingViewModel()
    {

        //set commands
        RestartCommand = new Microsoft.Maui.Controls.Command(OnRestart);
    }
    #endregion

    #region --- Public Methods ---
    /// <summary>
    /// This method restarts the application
    /// </summary>
    public void OnRestart()
    {
        ExecuteBlocking(() =>
        {
            AppUtils.Restart(null);
        });
    }
    #endregion
}
