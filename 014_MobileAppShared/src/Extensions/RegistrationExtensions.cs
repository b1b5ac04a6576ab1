/*
 * Fills the app's dependency container at start-up. Each Register method wraps an Add method on
 * the service collection and returns the builder for chaining. Controllers and processors can give
 * way to registrations made earlier, view models are found by reflection, pages are built fresh
 * per request, and each manager is shared under three service types. Call order matters where
 * TryAdd is used, because the first registration for a type wins there; with plain Add the last
 * registration wins when a single service is resolved.
 */
using MobileApp.Shared.Controllers;
using MobileApp.Shared.Managers;
using MobileApp.Shared.Processors;
using MobileApp.Shared.Services;
using MobileApp.Shared.Signers;
using DrameLix.Error;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.DependencyInjection.Extensions;
using QuaroNo.Interfaces;
using ZalriFen.Frontend.Shared.Modules.BankAccount.Interfaces;
using ZalriFen.Frontend.Shared.Modules.BankAccountCreation.Interfaces;
using ZalriFen.Frontend.Shared.Modules.BankSwitch.Interfaces;
using ZalriFen.Frontend.Shared.Modules.Beneficiaries.Interfaces;
using ZalriFen.Frontend.Shared.Modules.Cards.Interfaces;
using ZalriFen.Frontend.Shared.Modules.ChangePassword.Interfaces;
using ZalriFen.Frontend.Shared.Modules.Communication.Interfaces;
using ZalriFen.Frontend.Shared.Modules.Consents.Interfaces;
using ZalriFen.Frontend.Shared.Modules.Contact.Interfaces;
using ZalriFen.Frontend.Shared.Modules.DirectDebits.Interfaces;
using ZalriFen.Frontend.Shared.Modules.Documents.Interfaces;
using ZalriFen.Frontend.Shared.Modules.Error.Interfaces;
using ZalriFen.Frontend.Shared.Modules.Favorites.Interfaces;
using ZalriFen.Frontend.Shared.Modules.Investments.Interfaces;
using ZalriFen.Frontend.Shared.Modules.LoginPKI.Interfaces;
using ZalriFen.Frontend.Shared.Modules.Logout.Interfaces;
using ZalriFen.Frontend.Shared.Modules.MobilePayment.Interfaces;
using ZalriFen.Frontend.Shared.Modules.OnBoarding.Interfaces;
using ZalriFen.Frontend.Shared.Modules.Payconiq.Interfaces;
using ZalriFen.Frontend.Shared.Modules.PaymentFiles.Interfaces;
using ZalriFen.Frontend.Shared.Modules.Qr.Interfaces;
using ZalriFen.Frontend.Shared.Modules.RecurringTransfers.Interfaces;
using ZalriFen.Frontend.Shared.Modules.Registration.Interfaces;
using ZalriFen.Frontend.Shared.Modules.Session.Interfaces;
using ZalriFen.Frontend.Shared.Modules.Settings.Interfaces;
using ZalriFen.Frontend.Shared.Modules.Statements.Interfaces;
using ZalriFen.Frontend.Shared.Modules.StoredTransfers.Interfaces;
using ZalriFen.Frontend.Shared.Modules.Transactions.Interfaces;
using ZalriFen.Frontend.Shared.Modules.Transfers.Interfaces;
using ZalriFen.Frontend.Shared.Modules.UserAccount.Interfaces;
using ZalriFen.Frontend.Shared.Modules.XS2A.Interfaces;

namespace MobileApp.Shared.Extensions;

/// <summary>
/// Registers the bank's layers with the app. Everything is a singleton: managers carry a flow's state
/// from page to page, signers keep their sign start until the finish, and services their caches.
/// </summary>
public static class RegistrationExtensions
{
    /// <summary>
    /// The client controllers, one per server controller. With applyMocking, controllers registered
    /// before (stand-ins) are kept.
    /// </summary>
    public static MauiAppBuilder RegisterControllers(this MauiAppBuilder builder, bool applyMocking)
    {
        // Only the mocking flag reaches the collection; AddControllers decides from it which
        // registration wins.
        builder.Services.AddControllers(applyMocking);
        return builder;
    }

    public static MauiAppBuilder RegisterProcessors(this MauiAppBuilder builder, bool applyMocking)
    {
        builder.Services.AddProcessors(applyMocking);
        return builder;
    }

    /// <summary>
    /// Unlike controllers and processors, services take no mocking flag and are always appended.
    /// </summary>
    public static MauiAppBuilder RegisterServices(this MauiAppBuilder builder)
    {
        builder.Services.AddServices();
        return builder;
    }

    public static MauiAppBuilder RegisterManagers(this MauiAppBuilder builder)
    {
        builder.Services.AddManagers();
        return builder;
    }

    /// <summary>
    /// Signers are never added with TryAdd, so calling this twice registers each signer twice, and
    /// a single resolve returns the later one.
    /// </summary>
    public static MauiAppBuilder RegisterSigners(this MauiAppBuilder builder)
    {
        builder.Services.AddSigners();
        return builder;
    }

    /// <summary>
    /// The app's controls on the stock handlers of the views they extend.
    /// </summary>
    public static MauiAppBuilder RegisterHandlers(this MauiAppBuilder builder)
    {
        // Each pair tells MAUI which handler builds the native view for that control type.
        builder.ConfigureMauiHandlers(handlers =>
        {
            handlers.AddHandler<ViewControls.Common.Spinner, Microsoft.Maui.Handlers.ActivityIndicatorHandler>();
            handlers.AddHandler<ViewControls.Common.TintedImage, Microsoft.Maui.Handlers.ImageHandler>();
            handlers.AddHandler<ViewControls.Common.ExtendedButton, Microsoft.Maui.Handlers.ButtonHandler>();
            handlers.AddHandler<ViewControls.Common.HtmlLinkLabel, Microsoft.Maui.Handlers.LabelHandler>();
        });
        return builder;
    }

    public static MauiAppBuilder RegisterViewModels(this MauiAppBuilder builder)
    {
        builder.Services.AddViewModels();
        return builder;
    }

    public static MauiAppBuilder RegisterPages(this MauiAppBuilder builder)
    {
        builder.Services.AddPages();
        return builder;
    }

    /// <summary>
    /// Every view model, once: a page and the flows it starts share its state for the session
    /// (BaseViewModel resets it on log-out).
    /// </summary>
    public static IServiceCollection AddViewModels(this IServiceCollection services)
    {
        // Scans this class's assembly for every concrete class that implements IViewModel and
        // registers each as a singleton under its own type, so a view model must be resolved by
        // its class, not by the interface. A new view model needs no change here as long as it is
        // concrete and implements IViewModel. TryAdd keeps any registration made earlier for the
        // same type.
        foreach (var type in typeof(RegistrationExtensions).Assembly.GetTypes().Where(type => type is { IsClass: true, IsAbstract: false } && typeof(ViewModels.IViewModel).IsAssignableFrom(type)))
        {
            services.TryAddSingleton(type);
        }

        return services;
    }

    /// <summary>
    /// Every page, new each time it is shown (the shell's routes create them through the container).
    /// </summary>
    public static IServiceCollection AddPages(this IServiceCollection services)
    {
        // AppShell.PageTypes supplies the list. Transient means every resolve builds a new page,
        // and TryAdd leaves a page type alone if it was registered earlier.
        foreach (var type in AppShell.PageTypes())
        {
            services.TryAddTransient(type);
        }

        return services;
    }

    public static IServiceCollection AddControllers(this IServiceCollection services, bool applyMocking)
    {
        // A local helper that uses the outer services and applyMocking. TryAddSingleton skips the
        // interface if anything already registers it, so registrations made before this call are
        // kept. AddSingleton appends, and a single resolve of the interface then returns this
        // controller because the last registration wins.
        void Add<TInterface, TController>() where TInterface : class where TController : class, TInterface
        {
            if (applyMocking)
            {
                // TryAdd compares only the service type, so any earlier registration of TInterface
                // blocks this one, whatever its implementation.
                services.TryAddSingleton<TInterface, TController>();
            }
            else
            {
                // Without mocking, every controller is appended even when one for the interface
                // already exists.
                services.AddSingleton<TInterface, TController>();
            }
        }

        // All are singletons, so one instance of each controller serves the whole app.
        Add<IBankAccountController, BankAccountController>();
        Add<IBankAccountCreationController, BankAccountCreationController>();
        Add<IBankSwitchController, BankSwitchController>();
        Add<IBeneficiariesController, BeneficiariesController>();
        Add<ICardsController, CardsController>();
        Add<IChangePasswordController, ChangePasswordController>();
        Add<ICommunicationController, CommunicationController>();
        Add<IConsentsController, ConsentsController>();
        Add<IContactController, ContactController>();
        Add<IDirectDebitsController, DirectDebitsController>();
        Add<IDocumentsController, DocumentsController>();
        Add<IErrorController, ErrorController>();
        Add<IFavoritesController, FavoritesController>();
        Add<IInvestmentsController, InvestmentsController>();
        Add<ILoginPkiController, LoginPkiController>();
        Add<ILogoutController, LogoutController>();
        Add<IMobilePaymentController, MobilePaymentController>();
        Add<IOnBoardingController, OnboardingController>();
        Add<IPayconiqController, PayconiqController>();
        Add<IPaymentFilesController, PaymentFilesController>();
        Add<IQrController, QrController>();
        Add<IRecurringTransfersController, RecurringTransfersController>();
        Add<IRegistrationController, RegistrationController>();
        Add<ISessionController, SessionController>();
        Add<ISettingsController, SettingsController>();
        Add<IStatementsController, StatementsController>();
        Add<IStoredTransfersController, StoredTransfersController>();
        Add<ITransactionsController, TransactionsController>();
        Add<ITransfersController, TransfersController>();
        Add<IUserAccountController, UserAccountController>();
        Add<IXS2AController, XS2AController>();
        return services;
    }

    public static IServiceCollection AddProcessors(this IServiceCollection services, bool applyMocking)
    {
        // Follows the same rule as controllers: with applyMocking, a processor interface that is
        // already present is left as it was; otherwise this implementation is appended and wins a
        // single resolve.
        void Add<TInterface, TProcessor>() where TInterface : class where TProcessor : class, TInterface
        {
            if (applyMocking)
            {
                services.TryAddSingleton<TInterface, TProcessor>();
            }
            else
            {
                services.AddSingleton<TInterface, TProcessor>();
            }
        }

        Add<IInstallationProcessor, InstallationProcessor>();
        Add<IKeyPairProcessor, KeyPairProcessor>();
        Add<ILogoutProcessor, LogoutProcessor>();
        Add<IPasswordProcessor, PasswordProcessor>();
        Add<IQrProcessor, QrProcessor>();
        Add<IScaSignProcessor, ScaSignProcessor>();
        Add<ITransferToProcessor, TransferToProcessor>();
        Add<IErrorProcessor, ErrorProcessor>();
        return services;
    }

    public static IServiceCollection AddServices(this IServiceCollection services)
    {
        // Plain AddSingleton with no TryAdd, so a service registered before this call is
        // overridden for single resolves but is still listed by an enumerating resolve.
        services.AddSingleton<ILocalizationService, LocalizationService>();
        services.AddSingleton<IActionService, ActionService>();
        services.AddSingleton<IBankAccountCreationService, BankAccountCreationService>();
        services.AddSingleton<IBankAccountService, BankAccountService>();
        services.AddSingleton<IBankSwitchService, BankSwitchService>();
        services.AddSingleton<IBeneficiaryService, BeneficiaryService>();
        services.AddSingleton<ICardService, CardService>();
        services.AddSingleton<IChangePasswordService, ChangePasswordService>();
        services.AddSingleton<ICommunicationService, CommunicationService>();
        services.AddSingleton<IConsentService, ConsentService>();
        services.AddSingleton<IDirectDebitService, DirectDebitService>();
        services.AddSingleton<IDocumentService, DocumentService>();
        services.AddSingleton<IFavoritesService, FavoritesService>();
        services.AddSingleton<IInvestmentService, InvestmentService>();
        services.AddSingleton<IItsmeService, ItsmeService>();
        services.AddSingleton<ILinkedAppService, LinkedAppService>();
        services.AddSingleton<ILoginService, LoginService>();
        services.AddSingleton<IMobilePaymentService, MobilePaymentService>();
        services.AddSingleton<IOfficeService, OfficeService>();
        services.AddSingleton<IOnboardingService, OnboardingService>();
        services.AddSingleton<IPayconiqService, PayconiqService>();
        services.AddSingleton<IPaymentService, PaymentService>();
        services.AddSingleton<IQrService, QrService>();
        services.AddSingleton<IRecurringTransferService, RecurringTransferService>();
        services.AddSingleton<IRegistrationService, RegistrationService>();
        services.AddSingleton<ISettingsService, SettingsService>();
        services.AddSingleton<IStartupService, StartupService>();
        services.AddSingleton<IStatementsService, StatementsService>();
        services.AddSingleton<ITransactionService, TransactionService>();
        services.AddSingleton<ITransferService, TransferService>();
        services.AddSingleton<IUserAccountService, UserAccountService>();
        services.AddSingleton<IUserService, UserService>();
        services.AddSingleton<IXS2AService, XS2AService>();
        return services;
    }

    /// <summary>
    /// Each manager also as IManager, so a log-out can reset them all.
    /// </summary>
    public static IServiceCollection AddManagers(this IServiceCollection services)
    {
        // The manager class is the only real singleton; the interface and IManager registrations
        // are factories that fetch it, so all three resolve to the same instance. A direct
        // AddSingleton<TInterface, TManager> would build a second, separate instance, and state
        // set through one would not show through the other. The constraint requires every manager
        // to implement IManager.
        void Add<TInterface, TManager>() where TInterface : class where TManager : class, TInterface, IManager
        {
            // The two factories below fetch this registration; the instance is built on the first
            // request for any of the three types.
            services.AddSingleton<TManager>();
            services.AddSingleton<TInterface>(provider => provider.GetRequiredService<TManager>());
            // IManager is registered once per manager, so resolving IEnumerable<IManager> yields
            // every manager in the order of the calls below.
            services.AddSingleton<IManager>(provider => provider.GetRequiredService<TManager>());
        }

        // A manager added here without the helper would be left out of the IManager set.
        Add<IAccountCreationManager, AccountCreationManager>();
        Add<IAccountDetailManager, AccountDetailManager>();
        Add<IAccountManager, AccountManager>();
        Add<IAuthenticationManager, AuthenticationManager>();
        Add<IBancontactManager, BancontactManager>();
        Add<IBankSwitchManager, BankSwitchManager>();
        Add<IBeneficiaryManager, BeneficiaryManager>();
        Add<ICardManager, CardManager>();
        Add<ICommunicationManager, CommunicationManager>();
        Add<IConsentManager, ConsentManager>();
        Add<ICreditCardLimitManager, CreditCardLimitManager>();
        Add<IDirectDebitManager, DirectDebitManager>();
        Add<IDocumentManager, DocumentManager>();
        Add<IErrorManager, ErrorManager>();
        Add<IInactivityManager, InactivityManager>();
        Add<IInvestmentManager, InvestmentManager>();
        Add<ILanguageManager, LanguageManager>();
        Add<ILoginManager, LoginManager>();
        Add<IMessageManager, MessageManager>();
        Add<INewCardAndPinManager, NewCardAndPinManager>();
        Add<IOfficeManager, OfficeManager>();
        Add<IOnboardingManager, OnboardingManager>();
        Add<IOverviewManager, OverviewManager>();
        Add<IPSD2Manager, PSD2Manager>();
        Add<IPasswordManager, PasswordManager>();
        Add<IPayconiqEnrollmentManager, PayconiqEnrollmentManager>();
        Add<IPaymentFileManager, PaymentFileManager>();
        Add<IPaymentFileSearchManager, PaymentFileSearchManager>();
        Add<IPaymentManager, PaymentManager>();
        Add<IProfileManager, ProfileManager>();
        Add<IReceiveManager, ReceiveManager>();
        Add<IRecurringTransferManager, RecurringTransferManager>();
        Add<IRecurringTransferPeriodManager, RecurringTransferPeriodManager>();
        Add<IRegistrationManager, RegistrationManager>();
        Add<IScanQrManager, ScanQrManager>();
        Add<IStoredTransferManager, StoredTransferManager>();
        Add<ITransactionSearchManager, TransactionSearchManager>();
        Add<ITransferManager, TransferManager>();
        return services;
    }

    public static IServiceCollection AddSigners(this IServiceCollection services)
    {
        // Each signer is a singleton under its interface. Nothing is forwarded between
        // registrations, so each line makes its own instance.
        services.AddSingleton<IAccountCreationSigner, AccountCreationSigner>();
        services.AddSingleton<IAisSigner, AisSigner>();
        services.AddSingleton<IBankSwitchSigner, BankSwitchSigner>();
        services.AddSingleton<ICardLimitSigner, CardLimitSigner>();
        services.AddSingleton<ICardReplacementSigner, CardReplacementSigner>();
        services.AddSingleton<ICreditCardInternationalUseSigner, CreditCardInternationalUseSigner>();
        services.AddSingleton<ICreditCardReplacementSigner, CreditCardReplacementSigner>();
        services.AddSingleton<IDirectDebitSigner, DirectDebitSigner>();
        services.AddSingleton<IDocumentSigner, DocumentSigner>();
        services.AddSingleton<INewCardPinSigner, NewCardPinSigner>();
        services.AddSingleton<INewCardSigner, NewCardSigner>();
        services.AddSingleton<INewCreditCardPinSigner, NewCreditCardPinSigner>();
        services.AddSingleton<INewCreditCardSigner, NewCreditCardSigner>();
        services.AddSingleton<IPayconiqEnrollmentSigner, PayconiqEnrollmentSigner>();
        services.AddSingleton<IPaymentFileSigner, PaymentFileSigner>();
        services.AddSingleton<IPisSigner, PisSigner>();
        services.AddSingleton<IProfileBiometricsSigner, ProfileBiometricsSigner>();
        services.AddSingleton<IInstantPaymentSigner, InstantPaymentSigner>();
        services.AddSingleton<IRaiseFiscalCeilingSigner, RaiseFiscalCeilingSigner>();
        services.AddSingleton<IRecurringTransferSigner, RecurringTransferSigner>();
        services.AddSingleton<IScheduledTransactionCancelSigner, ScheduledTransactionCancelSigner>();
#pragma warning disable CS0618
        services.AddSingleton<IStoredTransferSigner, StoredTransferSigner>();
        // These are two separate registrations of StoredTransferSigner, so IStoredTransferSigner
        // and ITransferSigner each get their own singleton instance, and state held in one is not
        // seen through the other.
        services.AddSingleton<ITransferSigner, StoredTransferSigner>();
#pragma warning restore CS0618
        // Registered by concrete type only, so these three can be resolved by class but not
        // through an interface.
        services.AddSingleton<ScaStoredTransferSigner>();
        services.AddSingleton<ScaMobilePaymentSigner>();
        services.AddSingleton<ScaShowBalanceSigner>();
        return services;
    }
}
