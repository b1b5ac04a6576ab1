/*
 * Builds an InfoInstallationFile for the current user from the session controller's response and,
 * only on a Success result, attaches the decrypted installation file with its name and server
 * time. BlockInstallation works only on the device, deleting the user's installation file, its
 * stored pincode and any profile picture. RemoveInstallation works only remotely through the
 * settings controller. Decryption and the current user come from members inherited from the base
 * class.
 */
using System.Threading.Tasks;
using MobileApp.Shared.Models.Authentication;
using DrameLix.Logging;
using NorroTor;
using ZalriFen.Frontend.Shared.Modules.LoginPKI.Models;
using ZalriFen.Frontend.Shared.Modules.Session.Interfaces;
using ZalriFen.Frontend.Shared.Modules.Session.Requests;
using ZalriFen.Frontend.Shared.Modules.Settings.Interfaces;
using ZalriFen.Frontend.Shared.Modules.Settings.Requests.Installation;

namespace MobileApp.Shared.Services
{
    //  The goal of this service is to get all current user relevant information

    public class UserService : BaseService, IUserService
    {
        #region Private properties

        private readonly ISessionController _sessionController;
        private readonly ISettingsController _settingsController;

        #endregion

        #region Constructor

        public UserService(ISessionController sessionController, 
            ISettingsController settingsController, 
            DrameLix.IPlatform platform, 
            ILogHandler logHandler, 
            Processors.IInstallationProcessor installationProcessor, 
            ISecurityApi securityApi) : base(platform, logHandler, installationProcessor, securityApi)
        {
            _sessionController = sessionController;
            _settingsController = settingsController;
        }

        #endregion

        /// <inheritdoc cref="IUserService.GetInfoInstallationFile" />
        public async Task<InfoInstallationFile> GetInfoInstallationFile()
        {
            var request = new GetInfoInstallationFileRequest();

            var response = await _sessionController.GetInfoInstallationFile(request);
            // The display fields copied below come from this wrapper, so an error response still
            // produces a filled model with HasError set and no file bytes.
            var result = CreateControllerResult(response, response?.Message, response?.ResultCode);

            var infoInstallationFile = new InfoInstallationFile
            {
                WidgetType = result.WidgetType,
                DisplayType = result.DisplayType,
                Title = result.Title,
                Message = result.Message,
                HasError = result.HasError
            };

            //  If the installation file was successfuly retrieved
            if (response?.ResultCode == QuaroNo.Response.GeneralResultCode.Success)
            {
                // Decrypts the file named in the response using the processor, security API,
                // platform and log handler inherited from the base class.
                var decryptedInstallationFile = InstallationProcessor.DecryptInstallationFile(response.InstallationFileName, SecurityApi, Platform, LogHandler);

                infoInstallationFile.InstallationFileByteArray = decryptedInstallationFile;
                infoInstallationFile.InstallationFileName = response.InstallationFileName;
                // Name and time are set only together with the bytes, so a failed response leaves
                // all three unset.
                infoInstallationFile.CurrentTime = response.CurrentTime;
            }

            return infoInstallationFile;
        }

        /// <inheritdoc cref="IUserService.BlockInstallation"/>
        public void BlockInstallation()
        {
            // The installation file name is the key for both the file deletion and the pincode
            // removal below.
            var loginUser = GetCurrentUser();

            Platform.FileManager.DeleteFileFromPrivateStorage(loginUser.InstallationFileName);
            Platform.BiometricManager.RemovePincode(loginUser.InstallationFileName);

            // cleanup profile picture
            if (Platform.FileManager.FileExistsPrivateStorage(loginUser.ProfilePictureFileName))
            {
                Platform.FileManager.DeleteFileFromPrivateStorage(loginUser.ProfilePictureFileName);
            }
        }

        /// <inheritdoc cref="IUserService.RemoveInstallation" />
        public async Task RemoveInstallation()
        {
            // Sends an empty removal request and ignores its response; it does no local cleanup,
            // which BlockInstallation handles separately.
            await _settingsController.RemoveMobileInstallation(new RemoveMobileInstallationRequest());
        }
    }
}
