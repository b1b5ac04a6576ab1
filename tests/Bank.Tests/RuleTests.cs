/*
 * Runs the app's business rules through xUnit: account and IBAN checks, structured statements,
 * currency totals, standing-order end dates, search filter texts, how server result codes reach
 * the caller, signing, PIN changes, security-code rules, registration codes and Payconiq
 * redirects. Tests that touch preferences, files or the main thread run inside Device.Run from
 * Support.cs, each on a fresh console device. Server controllers are FakeController proxies whose
 * handlers give canned responses and record every request, so a test can read back what was sent.
 * Signatures are checked against the key pair of an EnrolledUser.
 */
using DrameLix.Logging;
using MobileApp.Shared.Localization;
using MobileApp.Shared.Managers;
using MobileApp.Shared.Models.Accounts.Details.Timeline;
using MobileApp.Shared.Models.Error;
using MobileApp.Shared.Models.Startup;
using MobileApp.Shared.Processors;
using MobileApp.Shared.Services;
using MobileApp.Shared.Utils;
using NorroTor;
using NorroTor.Extensions;
using QuaroNo.Response;
using ZalriFen.Frontend.Shared.Modules.Authentication.Enums;
using ZalriFen.Frontend.Shared.Modules.BankAccount.Models;
using ZalriFen.Frontend.Shared.Modules.ChangePassword.Enums;
using ZalriFen.Frontend.Shared.Modules.ChangePassword.Interfaces;
using ZalriFen.Frontend.Shared.Modules.ChangePassword.Requests;
using ZalriFen.Frontend.Shared.Modules.ChangePassword.Responses;
using ZalriFen.Frontend.Shared.Modules.Beneficiaries.Models;
using ZalriFen.Frontend.Shared.Modules.PaymentFiles.Models;
using ZalriFen.Frontend.Shared.Modules.RecurringTransfers.Enums;
using ZalriFen.Frontend.Shared.Modules.RecurringTransfers.Models;
using ZalriFen.Frontend.Shared.Modules.Statements.Interfaces;
using ZalriFen.Frontend.Shared.Modules.Statements.Requests;
using ZalriFen.Frontend.Shared.Modules.Statements.Responses;
using ZalriFen.Frontend.Shared.Modules.Transactions.Enum;
using ZalriFen.Frontend.Shared.Modules.Transactions.Interfaces;
using ZalriFen.Frontend.Shared.Modules.Transactions.Request;
using ZalriFen.Frontend.Shared.Modules.Transactions.Response;
using Xunit;

public class RuleTests
{
    /// <summary>
    /// One processor serves every IBAN test below; xUnit builds a new class instance for each test
    /// case.
    /// </summary>
    private readonly TransferToProcessor _transferTo = new();

    // The check digits are DrameLix's (UtilFormattingTests); here the length a SEPA country gives its IBANs and the
    // notation shown.
    [Theory]
    [InlineData("be68 5390 0754 7034", true, "BE68 5390 0754 7034")]
    [InlineData("NL91ABNA041716430", false, "NL91ABNA041716430")]
    [InlineData("TR330006100519786457841326", true, "TR33 0006 1005 1978 6457 8413 26")]
    public void IbansAreCheckedForTheirCountrysLengthAndFormatted(string iban, bool isValid, string formatted)
    {
        // Validity and display form are checked together: a valid IBAN comes back upper-case in
        // groups of four, and an invalid one comes back as typed.
        Assert.Equal((isValid, formatted), _transferTo.ValidateIban(iban));
    }

    [Theory]
    [InlineData("539-0075470-34", true, "BE68 5390 0754 7034")]
    [InlineData("539-0075470-35", false, "539-0075470-35")]
    public void BelgianAccountNumbersBecomeIbans(string bban, bool isValid, string formatted)
    {
        // The dashed Belgian number with a good check turns into the IBAN of the first test; a bad
        // check leaves the input untouched.
        Assert.Equal((isValid, formatted), _transferTo.ValidateAndConvertBban(bban));
    }

    [Theory]
    [InlineData("539007547034", "BE")]
    [InlineData("NL91 ABNA 0417 1643 00", "NL")]
    [InlineData("TR330006100519786457841326", "")]
    [InlineData("BE68539007547035", "")]
    public void OnlySepaAccountsAreSepa(string account, string iso)
    {
        // IsSepaIban must be true exactly when GetSepaIso gives a non-empty code. A bare Belgian
        // number counts as BE, TR is not SEPA, and BE…035 fails on its changed last digit.
        Assert.Equal((iso, iso != ""), (_transferTo.GetSepaIso(account), _transferTo.IsSepaIban(account)));
    }

    [Theory]
    [InlineData("+++090/9337/55493+++", true, true)]
    [InlineData("090933755494", false, true)]
    [InlineData("pay <now>", false, false)]
    public void StructuredStatementsAreRecognisedByTheirCheckDigits(string statement, bool isStructured, bool isValid) => Device.Run(async () =>
    {
        // The manager has null dependencies, so only validation and CreateTransfer run: from a
        // Belgian account to a Dutch beneficiary.
        var manager = new TransferManager(null, null, null, null)
        {
            FromAccount = new BankAccountModel { BankAccountNumberIban = "BE68539007547034" },
            ToBeneficiary = new BeneficiaryModel { BankAccountNumber = "NL91ABNA0417164300", Name = "Jan" },
            Amount = 10,
            Statement = statement
        };

        // Plus signs and slashes mark a statement as structured, and twelve bare digits with a
        // wrong check are still a valid free text. The text with angle brackets fails validation.
        Assert.Equal((isStructured, isValid), (manager.IsStructuredStatement, manager.Validate()));
        // A structured statement is sent as its twelve digits alone, and any other statement as
        // typed.
        Assert.Equal(isStructured ? "090933755493" : statement, manager.CreateTransfer().Statement);

        manager.ToBeneficiary.BankAccountNumber = "BE68 5390 0754 7034";
        // With the beneficiary now the source account itself, in spaced notation, validation fails
        // whatever the statement.
        Assert.False(manager.Validate());
    });

    [Fact]
    public void AmountsAreTotalledPerCurrency()
    {
        // Totals come sorted by currency in comma-decimal notation: EUR 10,50 + 1.000,00 gives
        // 1.010,50, listed before USD although USD came first.
        Assert.Equal(["EUR 1.010,50", "USD 3,00"], DescriptionUtils.CurrencyTotals([new("USD", 3m), new("EUR", 10.5m), new("EUR", 1000m)]));

        var files = new PaymentFileManager(null).GetCurrencyTotals([
            new PaymentFileModel { SumTransactions = 5m },
            new PaymentFileModel { SumTransactionsByCurrency = new() { ["EUR"] = 2.25m, ["GBP"] = 1m } }
        ]);
        // The file with only SumTransactions adds its 5 to the 2,25 EUR of the other file, giving
        // EUR 7,25.
        Assert.Equal(["EUR 7,25", "GBP 1,00"], files);
    }

    [Theory]
    [InlineData(RecurringTransferFrequency.Monthly, 1, 3, "2025-03-31")]
    [InlineData(RecurringTransferFrequency.EveryAmountOfWeeks, 2, 3, "2025-02-28")]
    [InlineData(RecurringTransferFrequency.Yearly, 1, 2, "2026-01-31")]
    [InlineData(RecurringTransferFrequency.Daily, 1, null, "2025-06-30")]
    public void StandingOrdersEndAfterTheirLastTransfer(RecurringTransferFrequency frequency, int interval, int? count, string end)
    {
        // Starts 31 January 2025 and ends 30 June unless the transfer count ends it first.
        var order = new RecurringTransferModel { StartDate = new DateTime(2025, 1, 31), EndDate = new DateTime(2025, 6, 30), FrequencyType = frequency, FrequencyInterval = interval, AmountTransfers = count };

        // Monthly ×3 lands on 31 Jan, 28 Feb, 31 Mar. Every 2 weeks ×3 lands on 31 Jan, 14 Feb, 28
        // Feb. Yearly ×2 ends in 2026, past EndDate. Daily with no count keeps EndDate.
        Assert.Equal(DateTime.Parse(end), new RecurringTransferManager(null, null).CalculateEndDate(order));
    }

    [Fact]
    public void SearchPeriodsAreDescribed()
    {
        var manager = new TransactionSearchManager(null, null);
        // The test calls UpdateFilterTexts after each filter change before reading the texts.
        manager.UpdateFilterTexts();
        Assert.Equal((AppResources.search_period_from_start, AppResources.search_advanced_all), (manager.PeriodText, manager.AdvancedText));

        // A start one month back reads as last month, and a Debit filter as outgoing.
        manager.TransactionsFilterModel = new() { DateFrom = DateTime.Today.AddMonths(-1), FilterType = TransactionsFilterType.Debit };
        manager.UpdateFilterTexts();
        Assert.Equal((AppResources.search_period_last_month, AppResources.search_advanced_outgoing), (manager.PeriodText, manager.AdvancedText));

        // A range that ends in the past is described as another period.
        manager.TransactionsFilterModel = new() { DateFrom = DateTime.Today.AddMonths(-6), DateTo = DateTime.Today.AddMonths(-3) };
        manager.UpdateFilterTexts();
        Assert.Equal(AppResources.search_period_other, manager.PeriodText);
    }

    [Theory]
    [InlineData(GeneralResultCode.Success, null, false, null)]
    [InlineData(GeneralResultCode.Success, "delivered", false, "delivered")]
    [InlineData(GeneralResultCode.Error, "not delivered", true, "not delivered")]
    [InlineData(null, null, true, "general_technical_difficulties")]
    public async Task ResultCodesBecomeTheCallersOutcome(GeneralResultCode? resultCode, string text, bool hasError, string message)
    {
        var (statements, fake) = FakeController.Create<IStatementsController>();
        // A null resultCode makes the handler give no response at all.
        fake.On<ConfirmStatementDeliveredRequest>("ConfirmStatementDelivered", _ => resultCode == null
            ? null
            : new ConfirmStatementDeliveredResponse { ResultCode = resultCode.Value, Message = text == null ? null : new MessageModel { Text = text } });

        // Only the statements controller is real, and s-1 is the statement id.
        var result = await new StatementsService(null, null, null, null, statements).ConfirmStatementDelivered("s-1");

        // A missing response becomes an error with the general_technical_difficulties key.
        // Otherwise the server's text is passed on, with HasError true only for Error.
        Assert.Equal((hasError, message), (result.HasError, result.Message));
    }

    [Theory]
    [InlineData(DeleteTransactionInProgressSignFinishResultCode.Success, null)]
    [InlineData(DeleteTransactionInProgressSignFinishResultCode.ErrorRetryAllowed, typeof(AuthenticationFailedException))]
    [InlineData(DeleteTransactionInProgressSignFinishResultCode.ErrorBlockInstallation, typeof(BlockInstallationException))]
    public void SigningResultsOfTheServerFailTheSigning(DeleteTransactionInProgressSignFinishResultCode resultCode, Type exception) => Device.Run(async () =>
    {
        var platform = new BankApp.DevicePlatform();
        // Enrolling stores the user in preferences and writes the installation file, which is why
        // this test runs on the fresh device.
        var user = new EnrolledUser(platform);
        var (transactions, fake) = FakeController.Create<ITransactionsController>();
        fake.On<DeleteTransactionInProgressSignFinishRequest>("DeleteTransactionInProgressSignFinish", _ => new DeleteTransactionInProgressSignFinishResponse { ResultCode = resultCode });
        var service = new TransactionService(platform, new LogHandler(), new InstallationProcessor(), Device.SecurityApi, transactions);

        // The task is kept un-awaited so each branch can await it in its own way.
        var finish = service.DeleteScheduledTransactionSignFinish(new DeleteTransactionInProgressSignStartResponse { ChallengeRequestSignatureApp = "c" }, EnrolledUser.Pin, AuthenticationMethod.Pin);

        if (exception == null)
        {
            Assert.False((await finish).HasError);
            // The signature in the request must verify against the enrolled key over the challenge
            // "c".
            Assert.True(user.Signed("c", fake.Last<DeleteTransactionInProgressSignFinishRequest>().Signature));
        }
        else
        {
            // Record.ExceptionAsync awaits the task and captures its exception, whose type follows
            // the result code.
            Assert.IsType(exception, await Record.ExceptionAsync(() => finish));
        }
    });

    [Fact]
    public void APinChangedOnAKeyOfTheOldFormatOpensItInTheNewOne() => Device.Run(async () =>
    {
        var platform = new BankApp.DevicePlatform();
        var user = new EnrolledUser(platform);
        // The stored key splits into key, salt and iv.
        var parts = user.User.EncryptedPrivateKey.Split('#');
        var oldKey = Device.SecurityApi.GenerateTransmissionKeyWithSaltAndIvBasedOn(EnrolledUser.Pin, Convert.FromBase64String(parts[1]), Convert.FromBase64String(parts[2]), true);
        // The private key is encrypted again with the old-format key, while salt and iv stay as
        // they were.
        user.User.EncryptedPrivateKey = $"{Convert.ToBase64String(Device.SecurityApi.For(user.KeyPair.ExportPrivateKey()).EncryptAes(oldKey.Key, oldKey.Iv).AsByteArray())}#{parts[1]}#{parts[2]}";
        user.User.IsOudePubliekeSleutel = true;
        var (changePassword, fake) = FakeController.Create<IChangePasswordController>();
        fake.On<ChangePasswordConfirmRequest>("ChangePasswordConfirm", _ => new ChangePasswordConfirmResponse { ResultCode = ChangePasswordResult.Success });
        // The settings service is a bare proxy with no handlers, so its calls give null or a
        // completed task.
        var service = new ChangePasswordService(platform, new LogHandler(), new InstallationProcessor(), Device.SecurityApi, changePassword, FakeController.Create<ISettingsService>().Controller);

        // The PIN changes from the enrolled one to 13579, entered twice.
        await service.ChangePasswordConfirm(EnrolledUser.InstallationFileName, [], user.User.EncryptedPrivateKey, "c", EnrolledUser.Pin, "13579", "13579");

        var request = fake.Last<ChangePasswordConfirmRequest>();
        // The sent key, salt and iv are opened with the new PIN. A signature that verifies proves
        // the server got a key the new PIN opens.
        var signature = new InstallationProcessor().GetSignature(Device.SecurityApi, null, "13579", "c", $"{request.EncryptedPrivateKey}#{request.Salt}#{request.Iv}", user.User.IsOudePubliekeSleutel);
        Assert.True(user.Signed("c", signature));
    });

    [Theory]
    [InlineData("24680", null, true, null)]
    [InlineData("2468", null, false, "password_validation_error_too_short")]
    [InlineData("12345", null, false, "password_validation_error_not_strong_enough")]
    [InlineData("77777", null, false, "password_validation_error_not_strong_enough")]
    [InlineData("2468a", null, false, "password_validation_error_not_strong_enough")]
    [InlineData("24680", "24680", false, "password_validation_error_identical_to_old")]
    public void SecurityCodesFollowTheRules(string code, string oldCode, bool isValid, string error)
    {
        // Codes need five characters. The ascending run, the repeated digit, the letter and a code
        // equal to the old one are each refused with their own key.
        var result = new PasswordProcessor().ValidatePassword(code, oldCode);

        Assert.Equal((isValid, error), (result.IsValid, result.ErrorMessage));
    }

    [Fact]
    public void ARepeatedSecurityCodeMustBeTheSame()
    {
        // The repetition differs only in its last digit.
        Assert.Equal("password_validation_error_different_repetition", new PasswordProcessor().ValidatePasswordWithRepetition("24680", "24681").ErrorMessage);
    }

    [Theory]
    [InlineData("https://bank.example/register?subscription=539007547034&installation=12345678903", true)]
    [InlineData("abonnementNr=539-0075470-34;installatieNr=1234567890-3", true)]
    [InlineData("subscription=539007547034&installation=12345678904", false)]
    [InlineData("subscription=539007547035&installation=12345678903", false)]
    public void RegistrationCodesNeedValidNumbers(string raw, bool parsed)
    {
        // Both a link query and semicolon pairs with dashes parse to the digits alone. A changed
        // check digit in either number gives null.
        var code = new QrProcessor().ParseOfficeRegistrationQr(raw);

        Assert.Equal(parsed, code != null);
        Assert.True(code == null || (code.SubscriptionNumber, code.InstallationNumber) == ("539007547034", "12345678903"));
    }

    [Fact]
    public void PayconiqGetsTheCodeOrTheRefusalBack()
    {
        var intent = new PayconiqIntentDataModel { RedirectUri = "https://pq.example/back?x=1", State = "s 1" };

        // The code or error=access_denied is appended to the existing query, followed by the
        // state, with values percent-encoded (/ as %2F, space as %20).
        Assert.Equal("https://pq.example/back?x=1&code=a%2Fb&state=s%201", PayconiqEnrollmentManager.GetRedirectUri(intent, "a/b"));
        Assert.Equal("https://pq.example/back?x=1&error=access_denied&state=s%201", PayconiqEnrollmentManager.GetRedirectUri(intent, null));
    }
}
