using System.Text;
using DrameLix.Communication.Http;
using DrameLix.Error;
using DrameLix.Logging;
using DrameLix.Session;
using DrameLix.Util;
using Microsoft.Extensions.DependencyInjection;
using MobileApp.Shared.Localization;
using MobileApp.Shared.Models.Accounts.Details.Actions.DirectDebit;
using MobileApp.Shared.Models.Error;
using MobileApp.Shared.Processors;
using MobileApp.Shared.Services;
using MobileApp.Shared.Signers;
using MobileApp.Shared.Views.Phone.Authentication;
using MobileApp.Shared.Views.Phone.Common;
using NorroTor;
using NorroTor.Extensions;
using QuaroNo.Response;
using ZalriFen.Frontend.Shared.Modules.Authentication.Enums;
using ZalriFen.Frontend.Shared.Modules.BankAccount.Models;
using ZalriFen.Frontend.Shared.Modules.DirectDebits.Enums;
using ZalriFen.Frontend.Shared.Modules.DirectDebits.Interfaces;
using ZalriFen.Frontend.Shared.Modules.DirectDebits.Models;
using ZalriFen.Frontend.Shared.Modules.DirectDebits.Requests;
using ZalriFen.Frontend.Shared.Modules.DirectDebits.Responses;
using ZalriFen.Frontend.Shared.Modules.LoginPKI.Interfaces;
using ZalriFen.Frontend.Shared.Modules.LoginPKI.Models;
using ZalriFen.Frontend.Shared.Modules.LoginPKI.Requests;
using ZalriFen.Frontend.Shared.Modules.LoginPKI.Responses;
using ZalriFen.Frontend.Shared.Modules.Registration.Enums;
using ZalriFen.Frontend.Shared.Modules.Registration.Interfaces;
using ZalriFen.Frontend.Shared.Modules.Registration.Requests;
using ZalriFen.Frontend.Shared.Modules.Registration.Responses;
using ZalriFen.Frontend.Shared.Modules.Session.Interfaces;
using ZalriFen.Frontend.Shared.Modules.Session.Requests;
using ZalriFen.Frontend.Shared.Modules.Session.Responses;
using Xunit;

public class SigningTests
{
    private readonly BankApp.DevicePlatform _platform = new();
    private readonly LogHandler _log = new();
    private readonly InstallationProcessor _installation = new();

    [Fact]
    public void BANK_9_RefusingADirectDebitIsSignedWithThePinAndConfirmed() => Device.Run(async () =>
    {
        var (session, sessionFake) = FakeController.Create<ISessionController>();
        var (directDebits, fake) = FakeController.Create<IDirectDebitsController>();
        var errors = new CollectingErrorProcessor();
        Ui.Start(services => services
            .AddSingleton<IUserService>(new UserService(session, null, _platform, _log, _installation, Device.SecurityApi))
            .AddSingleton<IErrorProcessor>(errors));
        var user = new EnrolledUser(_platform);

        var challenge = 0;
        sessionFake.On<GetInfoInstallationFileRequest>("GetInfoInstallationFile", _ => new GetInfoInstallationFileResponse { ResultCode = GeneralResultCode.Success, InstallationFileName = EnrolledUser.InstallationFileName });
        fake.On<ModifyDirectDebitSignStartRequest>("ModifyDirectDebitSignStart", _ => new ModifyDirectDebitSignStartResponse { ResultCode = AuthenticationVerifyAction.Success, Challenge = $"challenge-{++challenge}" })
            .On<ModifyDirectDebitSignFinishRequest>("ModifyDirectDebitSignFinish", request => new ModifyDirectDebitSignFinishResponse
            {
                ResultCode = user.Signed($"challenge-{challenge}", request.Signature) ? AuthenticationVerifyAction.Success : AuthenticationVerifyAction.LogoutAndBlock
            });

        var signer = new DirectDebitSigner(new DirectDebitService(_platform, _log, _installation, Device.SecurityApi, directDebits));
        signer.Prepare(DirectDebitActionType.Refuse, new DirectDebitModel { HashedId = "dd-1", BankAccount = new BankAccountModel { BankAccountNumberIban = "BE68539007547034" } }, DirectDebitRefusalStatus.RefuseNextOnly);

        await signer.StartSigning();
        Assert.IsType<AuthenticationPage>(Ui.Current);
        var start = fake.Last<ModifyDirectDebitSignStartRequest>();
        Assert.Equal((ModifyDirectDebitType.FirstIncoming, "dd-1"), (start.ModifyType, start.HashedId));
        Assert.Equal("installation-file", Encoding.UTF8.GetString(start.InstallationFileInfo.Item2));

        // A PIN that does not open the private key fetches a new challenge and tells the page.
        await Assert.ThrowsAsync<AuthenticationFailedException>(() => signer.FinishSigning("13579", AuthenticationMethod.Pin));
        Assert.Equal(2, challenge);
        Assert.DoesNotContain(fake.Calls, call => call.Method == "ModifyDirectDebitSignFinish");

        await signer.FinishSigning(EnrolledUser.Pin, AuthenticationMethod.Pin);
        Assert.Equal(AppResources.account_detail_action_direct_debit_confirm_refuse, Assert.IsType<ConfirmationPage>(Ui.Current).Message);
        Assert.Empty(errors.Exceptions);
    });

    [Fact]
    public void BANK_2_TheSecurityCodeSetAtRegistrationOpensTheKeyTheServerGot() => Device.Run(async () =>
    {
        var (registration, fake) = FakeController.Create<IRegistrationController>();
        var posted = (PostPasswordRequest)null;
        fake.On<PostPasswordRequest>("PostPassword", request => { posted = request; return new PostPasswordResponse { ResultCode = GeneralResultCode.Success, ConfirmationCode = "4321" }; })
            .On<ConfirmRegistrationRequest>("ConfirmRegistration", _ => new ConfirmRegistrationResponse
            {
                ResultCode = RegistrationAction.Finished,
                InstallationFileName = "inst_new=_v1",
                InstallationFile = Convert.ToBase64String([1, 2, 3])
            });
        var service = new RegistrationService(_platform, _log, _installation, Device.SecurityApi, registration, new KeyPairProcessor(Device.SecurityApi));

        Assert.False((await service.CheckSecurityCode(RegistrationType.ReceivedCodes, "97531")).HasError);
        Assert.False((await service.CheckConfirmationCodeStatus(false, "97531")).HasError);

        var info = posted.RegistrationInfo;
        var publicKey = Convert.FromBase64String(info.PublicKey).ImportPublicKey();
        Assert.True(Device.SecurityApi.For(Convert.FromBase64String(info.Challenge)).VerifySignature(publicKey, System.Text.Encoding.UTF8.GetBytes(MauiDevice.Device.DeviceId)));
        var signature = _installation.GetSignature(Device.SecurityApi, _log, "97531", "login", $"{info.EncryptedPrivateKey}#{info.Salt}#{info.Iv}", false);
        Assert.True(Device.SecurityApi.For(Convert.FromBase64String(signature)).VerifySignature(publicKey, "login"u8.ToArray()));
        Assert.Equal([1, 2, 3], _installation.DecryptInstallationFile("inst_new=_v1", Device.SecurityApi, _platform, _log));
    });

    [Fact]
    public void BANK_3_LoginFindsTheUsersOfTheInstallationFilesAndSignsTheChallenge() => Device.Run(async () =>
    {
        var user = new EnrolledUser(_platform);
        PreferencesUtils.Remove("CurrentUser");
        var (session, _) = FakeController.Create<ISessionController>();
        var (loginPki, fake) = FakeController.Create<ILoginPkiController>();
        fake.On<LoginConfigRequest>("GetLoginConfig", _ => new LoginConfigResponse { ResultCode = GeneralResultCode.Success })
            .On<ProcessInstallationFileRequest>("ProcessInstallationFile", request => new ProcessInstallationFileResponse
            {
                ResultCode = GeneralResultCode.Success,
                InstallationFiles = request.InstallationFiles.ToDictionary(file => file.Key, file => new InstallationFileResult
                {
                    User = new LoginUser { Id = "user-1", Challenge = "login-challenge", EncryptedPrivateKey = user.User.EncryptedPrivateKey }
                })
            })
            .On<AttemptLoginPkiRequest>("AttemptLoginPki", request => new AttemptLoginPkiResponse
            {
                ResultCode = user.Signed("login-challenge", request.Signature) ? AttemptLoginResult.Success : AttemptLoginResult.NoSuccessBlockInstallation
            });
        var service = new LoginService(_platform, _log, _installation, Device.SecurityApi, session, loginPki);

        var login = await service.InitializeLogin();
        var loginUser = Assert.Single(login.LoginUsers);
        Assert.Equal(EnrolledUser.InstallationFileName, loginUser.InstallationFileName);

        await Assert.ThrowsAsync<AuthenticationFailedException>(() => service.AttemptLoginDefault(loginUser, "11111", AuthenticationMethod.Pin));
        Assert.False((await service.AttemptLoginDefault(loginUser, EnrolledUser.Pin, AuthenticationMethod.Pin)).HasError);
        Assert.Same(loginUser, BaseService.GetCurrentUser());
    });

    [Fact]
    public void BANK_1_TheSessionKeyTravelsEncryptedWithTheServersPublicKey() => Device.Run(async () =>
    {
        var serverKey = Device.SecurityApi.GenerateKeyPair();
        byte[] received = null;
        var (session, fake) = FakeController.Create<ISessionController>();
        fake.On<CheckSupportedRequest>("CheckSupported", _ => new CheckSupportedResponse { ResultCode = GeneralResultCode.Success, AllowAccess = true })
            .On<StartSessionRequest>("StartSession", _ => new StartSessionResponse { ResultCode = GeneralResultCode.Success, SessionId = "s-9", PublicKey = serverKey.ExportPublicKey() })
            .On<EstablishCommunicationRequest>("EstablishCommunication", request =>
            {
                received = Device.SecurityApi.For(request.EncryptedSymmetricKey).DecryptAsymmetric(serverKey).AsByteArray();
                return new EstablishCommunicationResponse { ResultCode = GeneralResultCode.Success, EndpointKey = [7, 7] };
            });
        var state = new Session();

        Assert.True(await new StartupService(_platform, _log, _installation, Device.SecurityApi, session, state, new MobileHttpConfig()).Startup());
        Assert.Equal("s-9", state.SessionId);
        Assert.Equal(received, state.EncryptionKey);
        Assert.Equal([7, 7], state.EndpointKey);
        Assert.True(state.OutgoingEncryptionMode && state.IncomingEncryptionMode && state.EndpointMode);

        fake.On<CheckSupportedRequest>("CheckSupported", _ => new CheckSupportedResponse { ResultCode = GeneralResultCode.Success, AllowAccess = false });
        Assert.False(await new StartupService(_platform, _log, _installation, Device.SecurityApi, session, new Session(), new MobileHttpConfig()).Startup());
    });
}
