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
/// The profile, communication, investment, loan and PSD2 pages (BANK-12 … 17, 21, 24) on the app's
/// shell, over fake services.
/// </summary>
public class ProfileCommunicationTests
{
    private static ControllerResult<T> Ok<T>(T response) => new() { Response = response };

    private static async Task<T> Open<T>(string route)
    {
        await Shell.Current.GoToAsync(route);
        return Assert.IsType<T>((await Ui.Appear()).BindingContext);
    }

    private static T Get<T>() => (T)DependencyUtils.GetDependency(typeof(T));

    [Fact]
    public void BANK_12_PayeesShowUnderTheirLetter_ASearchNarrowsThem_ChoosingOneOpensIt() => Device.Run(async () =>
    {
        Ui.Start(services => services.Fake<IBeneficiaryService>().On("GetSepaBeneficiaries", _ => new GetBeneficiariesResponse
        {
            CanManageBeneficiaries = true,
            Beneficiaries = [new() { Name = "bob", BankAccountNumber = "BE68539007547034" }, new() { Name = "Anna", BankAccountNumber = "BE71096123456769" }]
        }));
        var model = await Open<ProfileBeneficiaryListViewModel>("ProfileBeneficiaryListPage");

        Assert.Equal(["A", "Anna", "B", "bob"], model.Items.Select(item => item is BeneficiaryHeader header ? header.Name : ((BeneficiaryModel)item).Name));
        Assert.True(model.AddCommand.CanExecute(null));

        model.Query = "9007 547";
        model.SearchCommand.Execute(null);
        Assert.IsType<SearchResultsHeader>(model.Items[0]);
        model.SelectedItem = Assert.IsType<BeneficiaryModel>(Assert.Single(model.Items.Skip(1)));
        await model.SelectionChangedCommand.ExecuteAsync(null);

        Assert.IsType<ProfileBeneficiaryDetailPage>(Ui.Current);
        Assert.Equal("bob", Get<IBeneficiaryManager>().SelectedBeneficiary.Name);
    });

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
    public void BANK_12_ANewPayeeIsCreatedOnlyOnceTheBankValidatedIt() => Device.Run(async () =>
    {
        var validations = new Queue<bool>([false, true]);
        FakeController service = null;
        Ui.Start(services => service = services.Fake<IBeneficiaryService>()
            .On("ValidateBeneficiary", _ => validations.Dequeue() ? Ok(new ValidateBeneficiaryResponse { ValidationId = "v1" }) : new ControllerResult<ValidateBeneficiaryResponse> { HasError = true, Message = "refused" })
            .On("CreateBeneficiary", _ => Ok(new CreateBeneficiaryResponse())));
        var model = await Open<ProfileBeneficiaryEditViewModel>("ProfileBeneficiaryEditPage");
        model.NameQuery = "Anna";
        model.MaskedAccountQuery = "BE68 5390 0754 7034";

        await model.ConfirmCommand.ExecuteAsync(null);
        Assert.DoesNotContain(service.Calls, call => call.Method == "CreateBeneficiary");
        Assert.Equal("refused", model.MessageHandler.Text);

        await model.ConfirmCommand.ExecuteAsync(null);
        var created = service.Last<BeneficiaryModel>();
        Assert.Equal(("Anna", "BE68539007547034", "CreateBeneficiary"), (created.Name, created.BankAccountNumber, service.Calls[^1].Method));
    });

    [Theory]
    [InlineData("ann@", false)]
    [InlineData("ann@example.org", true)]
    public void BANK_21_AnEmailAddressIsSentOnlyWhenItIsOne(string email, bool sent) => Device.Run(async () =>
    {
        FakeController settings = null;
        Ui.Start(services => settings = services.Fake<ISettingsService>().On("UpdateCustomerInfo", _ => Ok(new UpdateCustomerInfoResponse())));
        var model = await Open<ProfileUpdateEmailViewModel>("ProfileUpdateEmailPage");

        model.Email = email;
        await model.SaveCommand.ExecuteAsync(null);

        Assert.Equal(sent, settings.Calls.Any(call => call.Method == "UpdateCustomerInfo" && (ProfileAttribute)call.Request == ProfileAttribute.EmailAddress));
        Assert.Equal(sent ? null : AppResources.email_validation_error_invalid, model.MessageHandler.Text);
    });

    [Fact]
    public void BANK_21_SwitchingBiometricsOffIsOneCall_SwitchingThemOnIsSigned() => Device.Run(async () =>
    {
        FakeController settings = null, signer = null;
        Ui.Start(services =>
        {
            settings = services.Fake<ISettingsService>()
                .On("GetProfile", _ => new GetProfileResponse { IsBiometricAuthEnabled = true })
                .On("DisableBiometricAuthentication", _ => Ok(new DisableBiometricAuthenticationResponse()));
            signer = services.Fake<IProfileBiometricsSigner>();
        });
        var model = await Open<ProfileBiometricsViewModel>("ProfileBiometricsPage");
        Assert.True(model.BiometricsActive);

        model.BiometricsActive = false;
        await model.ConfirmCommand.ExecuteAsync(null);
        Assert.Contains(settings.Calls, call => call.Method == "DisableBiometricAuthentication");

        Get<IProfileManager>().Profile.IsBiometricAuthEnabled = false;
        model.BiometricsActive = true;
        await model.ConfirmCommand.ExecuteAsync(null);
        Assert.Equal(["Prepare", "StartSigning"], signer.Calls.Select(call => call.Method));
    });

    [Fact]
    public void BANK_21_BlockingTheInstallationRemovesItOnBothSidesAndLogsOut() => Device.Run(async () =>
    {
        FakeController user = null, logout = null;
        Ui.Start(services => (user, logout) = (services.Fake<IUserService>(), services.Fake<ILogoutProcessor>()));
        var model = await Open<ProfileBlockInstallationViewModel>("ProfileBlockInstallationPage");

        await model.ConfirmBlockInstallationCommand.ExecuteAsync(null);

        Assert.Equal(["RemoveInstallation", "BlockInstallation"], user.Calls.Select(call => call.Method));
        Assert.Equal("Logout", Assert.Single(logout.Calls).Method);
    });

    [Fact]
    public void BANK_13_DocumentsToSignAndToReadShowInTheirTabs_OneOpensWithItsDetailsAndIsSigned() => Device.Run(async () =>
    {
        var document = new DocumentInfoModel { HashedId = "d1", Name = "Loan contract", CanUserSign = true };
        FakeController signer = null;
        Ui.Start(services =>
        {
            services.Fake<ICommunicationService>().On("GetDocumentCommunicationMessages", _ => Ok(new GetDocumentCommunicationMessagesResponse { DocumentCommunicationMessages = [new() { Subject = "Tax form" }] }));
            services.Fake<IDocumentService>()
                .On("GetDocumentsToSign", _ => Ok(new GetDocumentsToSignResponse { Documents = [document] }))
                .On("GetDocumentsHistory", _ => Ok(new GetDocumentsHistoryResponse { Documents = [new() { Name = "Old contract" }] }))
                .On("GetDocumentDetails", _ => Ok(new GetDocumentDetailResponse { Document = new() { Attachments = [new() { HashedId = "a1", Name = "contract.pdf" }], RequestDetails = new() { ["Amount"] = "100" } } }));
            signer = services.Fake<IDocumentSigner>();
        });
        var model = await Open<DocumentListViewModel>("DocumentListPage");

        Assert.Equal([document], model.SignDocumentsList);
        Assert.Equal(["Tax form", "Old contract"], model.CommunicationDocumentsList.Select(item => item is DocumentInfoModel info ? info.Name : ((CommunicationMessageModel)item).Subject));
        model.SearchText = "old";
        Assert.Single(model.CommunicationDocumentsList);

        model.SelectedItem = document;
        await model.SelectionChangedCommand.ExecuteAsync(null);
        var detail = Assert.IsType<DocumentDetailViewModel>(Assert.IsType<DocumentDetailPage>(await Ui.Appear()).BindingContext);

        Assert.Equal("contract.pdf", Assert.Single(detail.Attachments).Name);
        Assert.Equal("100", Assert.Single(detail.AdditionalInfoItems).Value);
        await detail.SignCommand.ExecuteAsync(null);
        Assert.Same(document, signer.Last<DocumentInfoModel>());
    });

    [Fact]
    public void BANK_14_AFailedLoadOfTheMessagesIsShown_AnOpenedMessageIsMarkedRead() => Device.Run(async () =>
    {
        var message = new CommunicationMessageWebbankingModel { HashedId = "m1", Status = CommunicationMessageStatus.Unread, ContentHtml = "<p>hi</p>" };
        var answers = new Queue<ControllerResult<GetPersonalCommunicationMessagesResponse>>([new() { HasError = true }, Ok(new GetPersonalCommunicationMessagesResponse { PersonalCommunicationMessages = [message] })]);
        FakeController communication = null;
        Ui.Start(services => communication = services.Fake<ICommunicationService>()
            .On("GetPersonalMessages", _ => answers.Dequeue())
            .On("MarkCommunicationMessageAsRead", _ => true));
        var model = await Open<MessageListViewModel>("MessageListPage");

        Assert.True(model.HasError);
        Assert.Equal(AppResources.general_technical_difficulties, model.MessageHandler.Text);
        await model.RefreshCommand.ExecuteAsync(null);
        Assert.False(model.HasError);

        model.MessageManager.SelectedMessage = Assert.Single(model.Messages);
        await model.SelectionChangedCommand.ExecuteAsync(null);
        var detail = Assert.IsType<MessageDetailViewModel>(Assert.IsType<MessageDetailPage>(await Ui.Appear()).BindingContext);

        Assert.Equal("<p>hi</p>", detail.HtmlContent);
        Assert.Equal(("m1", CommunicationMessageStatus.Read), (communication.Last<string>(), message.Status));
    });

    [Fact]
    public void BANK_14_AnAnnouncementWithoutTargetOpensAsAnArticle() => Device.Run(async () =>
    {
        Ui.Start(_ => { });
        await Shell.Current.GoToAsync("///ServicesPage");
        var services = Assert.IsType<ServicesViewModel>((await Ui.Appear()).BindingContext);

        await services.SelectAnnouncementCommand.ExecuteAsync(new AnnouncementModel { Title = "New app", FullContent = "All about it" });

        Assert.Equal("All about it", Assert.IsType<CommunicationArticleDetailViewModel>((await Ui.Appear()).BindingContext).SelectedAnnouncement.FullContent);
    });

    [Fact]
    public void BANK_15_MyOfficesLoadOnce_ASearchFindsOthers() => Device.Run(async () =>
    {
        FakeController offices = null;
        Ui.Start(services => offices = services.Fake<IOfficeService>()
            .On("GetMyOffices", _ => Ok(new GetOfficesUserAccountResponse { Offices = [new() { Name = "Ghent" }] }))
            .On("SearchOffices", _ => new OfficeInfoModel[] { new() { Name = "Bruges" } }));
        var list = await Open<OfficeListViewModel>("OfficeListPage");
        Assert.Equal("Ghent", Assert.Single(list.MyOffices).Name);

        await list.SearchCommand.ExecuteAsync(null);
        var search = Assert.IsType<OfficeSearchViewModel>((await Ui.Appear()).BindingContext);
        search.SearchTerm = " 8000 ";
        await search.SearchCommand.ExecuteAsync(null);

        Assert.Equal("Bruges", Assert.Single(search.Offices).Name);
        Assert.Equal("8000", offices.Last<string>());
        await Shell.Current.GoToAsync("..");
        await Ui.Settle();
        Assert.Single(offices.Calls, call => call.Method == "GetMyOffices");
    });

    [Fact]
    public void BANK_16_RaisingTheFiscalCeilingIsSignedForTheRaisedAmount_KeepingTheStandardOneIsNot() => Device.Run(async () =>
    {
        FakeController signer = null;
        Ui.Start(services =>
        {
            services.Fake<IBankAccountService>().On("GetFiscalCeilingInfo", _ => new GetFiscalInfoResponse { CanEditFiscalCeiling = true, RaisedCeiling = 1310 });
            signer = services.Fake<IRaiseFiscalCeilingSigner>();
        });
        Get<IInvestmentManager>().SelectedInvestmentAccount = new InvestmentBankAccountInfoModel { BankAccountNumber = "BE68539007547034" };
        var model = await Open<InvestmentFiscalCeilingViewModel>("InvestmentFiscalCeilingPage");

        await model.ConfirmCommand.ExecuteAsync(null);
        Assert.Empty(signer.Calls);

        model.SelectElevationCommand.Execute(null);
        Assert.Equal(AppResources.investment_fiscal_ceiling_warning, model.InfoMessage.Text);
        await model.ConfirmCommand.ExecuteAsync(null);
        Assert.Equal(["Prepare", "StartSigning"], signer.Calls.Select(call => call.Method));
    });

    [Fact]
    public void BANK_17_OnlyTheLoanAccountsAreListed() => Device.Run(async () =>
    {
        Ui.Start(services => services.Fake<IBankAccountService>().On("GetAccounts", _ => new BankAccountModel[]
        {
            new() { BankAccountNumberIban = "BE68539007547034", Category = BankAccountCategory.Loan },
            new() { BankAccountNumberIban = "BE71096123456769" }
        }));
        var model = await Open<LoansListViewModel>("LoansListPage");

        Assert.True(model.Initialized);
        Assert.Equal("BE68539007547034", ((SelectableListItem<BankAccountModel>)Assert.Single(model.Loans)).Item.BankAccountNumberIban);
    });

    [Fact]
    public void BANK_24_AThirdPartysAccountRequestOpenedByRouteShowsItsAccountsAndSignsTheConsent() => Device.Run(async () =>
    {
        FakeController xs2a = null, signer = null;
        Ui.Start(services =>
        {
            xs2a = services.Fake<IXS2AService>().On("GetAisInfo", _ => Ok(new GetAisInfoResponse
            {
                ThirdPartyProviderName = "Budget app",
                Accounts = [new() { BankAccountNumber = "BE68539007547034", ConsentAccountTypeDescription = "balances" }]
            }));
            signer = services.Fake<IAisSigner>();
        });
        var model = await Open<Psd2AccountViewModel>("PSD2AccountPage?xs2aIdentifier=sca%2F1&consentId=7");

        Assert.Equal((7, "sca/1"), (xs2a.Last<int>(), model.PSD2Manager.XS2AIdentifier));
        Assert.True(model.IsValid);
        Assert.Equal("balances", Assert.Single(model.PermissionGroups).Title);

        await model.ConfirmCommand.ExecuteAsync(null);
        Assert.Equal(("sca/1", "StartSigning"), (signer.Last<string>(), signer.Calls[^1].Method));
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
