using MobileApp.Shared.Localization;
using MobileApp.Shared.Managers;
using MobileApp.Shared.Models.Common;
using MobileApp.Shared.Models.Transfer.To;
using MobileApp.Shared.Processors;
using MobileApp.Shared.Services;
using MobileApp.Shared.Signers;
using MobileApp.Shared.ViewModels.Communication;
using MobileApp.Shared.ViewModels.Communication.Documents;
using MobileApp.Shared.ViewModels.Communication.Messages;
using MobileApp.Shared.ViewModels.Communication.Office;
using MobileApp.Shared.ViewModels.Investments;
using MobileApp.Shared.ViewModels.Loans;
using MobileApp.Shared.ViewModels.Main;
using MobileApp.Shared.ViewModels.Profile;
using MobileApp.Shared.ViewModels.Profile.Beneficiaries;
using MobileApp.Shared.ViewModels.PSD2;
using MobileApp.Shared.Views.Phone.Communication.Documents;
using MobileApp.Shared.Views.Phone.Communication.Messages;
using MobileApp.Shared.Views.Phone.Profile.Beneficiaries;
using DrameLix.Util;
using QuaroNo.Response;
using ZalriFen.Frontend.Shared.Modules.BankAccount.Enums;
using ZalriFen.Frontend.Shared.Modules.BankAccount.Models;
using ZalriFen.Frontend.Shared.Modules.BankAccount.Responses;
using ZalriFen.Frontend.Shared.Modules.Beneficiaries.Models;
using ZalriFen.Frontend.Shared.Modules.Beneficiaries.Response;
using ZalriFen.Frontend.Shared.Modules.Communication.Enums;
using ZalriFen.Frontend.Shared.Modules.Communication.Models;
using ZalriFen.Frontend.Shared.Modules.Communication.Response;
using ZalriFen.Frontend.Shared.Modules.Contact.Models;
using ZalriFen.Frontend.Shared.Modules.Contact.Responses;
using ZalriFen.Frontend.Shared.Modules.Documents.Models;
using ZalriFen.Frontend.Shared.Modules.Documents.Responses;
using ZalriFen.Frontend.Shared.Modules.Investments.Models;
using ZalriFen.Frontend.Shared.Modules.Settings.Enums;
using ZalriFen.Frontend.Shared.Modules.Settings.Responses.Biometric;
using ZalriFen.Frontend.Shared.Modules.Settings.Responses.Customer;
using ZalriFen.Frontend.Shared.Modules.Settings.Responses.Profile;
using ZalriFen.Frontend.Shared.Modules.XS2A.Models;
using ZalriFen.Frontend.Shared.Modules.XS2A.Responses;
using Xunit;

/// <summary>
/// Rules of the payee and third-party payment pages on the app's shell, over fake services.
/// </summary>
public class ProfileCommunicationTests
{
    private static ControllerResult<T> Ok<T>(T response) => new() { Response = response };

    private static async Task<T> Open<T>(string route)
    {
        await Shell.Current.GoToAsync(route);
        return Assert.IsType<T>((await Ui.Appear()).BindingContext);
    }

    [Theory]
    [InlineData("Anna", "BE68 5390 0754 7034", true)]
    [InlineData("Anna", "BE68 5390 0754 7035", false)]
    [InlineData(" ", "BE68539007547034", false)]
    [InlineData("Anna <b>", "BE68539007547034", false)]
    public void APayeeIsSavedOnlyWithANameOfAllowedCharactersAndAValidIban(string name, string account, bool allowed) => Device.Run(async () =>
    {
        Ui.Start(_ => { });
        var model = await Open<ProfileBeneficiaryEditViewModel>("ProfileBeneficiaryEditPage");

        model.NameQuery = name;
        model.MaskedAccountQuery = account;

        Assert.Equal(allowed, model.ConfirmCommand.CanExecute(null));
        Assert.Equal("BE", model.AccountQueryIso);
    });

    [Fact]
    public void APaymentRequestWithEveryPaymentUntickedCannotBeSigned() => Device.Run(async () =>
    {
        Ui.Start(services => services.Fake<IXS2AService>().On("GetPisInfo", _ => Ok(new GetPisInfoResponse { Payments = [new() { CreditorName = "Shop", InstructedAmount = 12 }] })));
        var model = await Open<Psd2PaymentViewModel>("PSD2PaymentPage?xs2aIdentifier=s&consentId=3");

        Assert.True(model.ConfirmCommand.CanExecute(null));
        model.ToggleSelectionCommand.Execute(Assert.Single(model.PSD2Manager.Payments));

        Assert.False(model.ConfirmCommand.CanExecute(null));
    });
}
