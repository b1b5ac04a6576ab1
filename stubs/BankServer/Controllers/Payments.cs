// Stands in for the bank's mobile server: paying and receiving with the phone (Bancontact payments from a shop's
// or another customer's QR code, the balance on the payment page), QR codes (what a code holds and the EPC code of
// a transfer), Payconiq enrolment and payment files of companies.
using System.Globalization;
using QuaroNo.Response;
using ZalriFen.Frontend.Shared.Modules.Authentication.Enums;
using ZalriFen.Frontend.Shared.Modules.BankAccount.Enums;
using ZalriFen.Frontend.Shared.Modules.BankAccount.Models;
using ZalriFen.Frontend.Shared.Modules.MobilePayment.Enums;
using ZalriFen.Frontend.Shared.Modules.MobilePayment.Enums.Results;
using ZalriFen.Frontend.Shared.Modules.MobilePayment.Interfaces;
using ZalriFen.Frontend.Shared.Modules.MobilePayment.Models;
using ZalriFen.Frontend.Shared.Modules.MobilePayment.Requests;
using ZalriFen.Frontend.Shared.Modules.MobilePayment.Responses;
using ZalriFen.Frontend.Shared.Modules.MobilePayment.Responses.Parameters.RetrieveMobilePayment;
using ZalriFen.Frontend.Shared.Modules.Payconiq.Interfaces;
using ZalriFen.Frontend.Shared.Modules.Payconiq.Requests;
using ZalriFen.Frontend.Shared.Modules.Payconiq.Responses;
using ZalriFen.Frontend.Shared.Modules.PaymentFiles.Enums;
using ZalriFen.Frontend.Shared.Modules.PaymentFiles.Interfaces;
using ZalriFen.Frontend.Shared.Modules.PaymentFiles.Requests;
using ZalriFen.Frontend.Shared.Modules.PaymentFiles.Responses;
using ZalriFen.Frontend.Shared.Modules.PaymentFiles.Models;
using ZalriFen.Frontend.Shared.Modules.Qr.Enums;
using ZalriFen.Frontend.Shared.Modules.Qr.Interfaces;
using ZalriFen.Frontend.Shared.Modules.Qr.Models;
using ZalriFen.Frontend.Shared.Modules.Qr.Requests;
using ZalriFen.Frontend.Shared.Modules.Qr.Responses;
using ZalriFen.Frontend.Shared.Modules.Qr.Responses.Parameters.ReadQr;
using DailyLimitModel = NewMobileServer.Shared.Modules.Settings.Models.DailyLimitModel;

namespace BankServer.Controllers;

/// <summary>
/// Bancontact payments: a payer reads a payment's QR code (a shop's, or one another customer made to receive),
/// picks a card and signs; the card's account pays the payee's account. Receivers follow their payment until paid.
/// </summary>
public class MobilePaymentController(Server server, ServerSession session) : BankController(server, session), IMobilePaymentController
{
    public const string QrPrefix = "https://payconiq.example/pay/2/";

    public static readonly InitiateConfigModel Limits = new()
    {
        CardMinAmount = 0.01m, CardMaxAmount = 2500, CardStatementMaxLength = 35, CardStatementRegex = "^[A-Za-z0-9 .,:/+()'?-]*$",
        AccountMinAmount = 0.01m, AccountMaxAmount = 2500, AccountStatementMaxLength = 35, AccountStatementRegex = "^[A-Za-z0-9 .,:/+()'?-]*$"
    };

    public Task<StartMobilePaymentResponse> StartMobilePayment(StartMobilePaymentRequest request)
    {
        if (Customer.OnlineTransactionsBlocked)
        {
            return Done(new StartMobilePaymentResponse { ResultCode = StartMobilePaymentResult.NotAllowedDigitalPaymentsBlocked, Message = Error("Your online payments are blocked.") });
        }

        var cards = PaymentCards();
        return Done(new StartMobilePaymentResponse
        {
            ResultCode = cards.Count == 0 ? StartMobilePaymentResult.NotAllowedNoEligibleCardsAvailable : StartMobilePaymentResult.Allowed, Cards = cards,
            BankAccounts = Subscription.Accounts.Where(a => a.Model.Category == BankAccountCategory.Checking).Select(a => AccountModel(a, false)).ToList(), InitiateConfig = Limits,
            Message = cards.Count == 0 ? Error("You have no active debit card to pay with.") : null
        });
    }

    public Task<RetrieveMobilePaymentResponse> RetrieveMobilePayment(RetrieveMobilePaymentRequest request)
    {
        if (request.QrData != null && request.DeepLinkData != null)
        {
            return Done(new RetrieveMobilePaymentResponse { ResultCode = RetrieveMobilePaymentResult.InvalidDataBothPresent });
        }

        var data = request.QrData ?? request.DeepLinkData;
        var payment = Find(data);
        if (payment == null || payment.Status is not (MobilePaymentStatus.RetrieveRequested or MobilePaymentStatus.InitiateSuccess))
        {
            return Done(new RetrieveMobilePaymentResponse { ResultCode = data == null ? RetrieveMobilePaymentResult.InvalidDataMissing : RetrieveMobilePaymentResult.InvalidDataNotRecognised, Message = Error("This is no payment waiting to be paid.") });
        }

        payment.Status = MobilePaymentStatus.RetrieveSuccess;
        payment.Payer = Customer;
        return Done(new RetrieveMobilePaymentResponse { ResultCode = RetrieveMobilePaymentResult.Retrieving, PaymentHashedId = payment.Id });
    }

    /// <summary>A payment to receive on the card's account: another customer pays it by reading its QR code.</summary>
    public Task<InitiateMobilePaymentResponse> InitiateMobilePayment(InitiateMobilePaymentRequest request)
    {
        var card = Subscription.Cards.FirstOrDefault(c => c.Model.HashedId == request.SelectedCardHashedId && c.IsDebit) ?? throw new ActionRefusedException("Choose one of your debit cards.");
        var result = request.Amount < Limits.CardMinAmount ? InitiateMobilePaymentResult.ValidationErrorAmountTooLow
            : request.Amount > Limits.CardMaxAmount ? InitiateMobilePaymentResult.ValidationErrorAmountTooHigh
            : (request.Description?.Length ?? 0) > Limits.CardStatementMaxLength ? InitiateMobilePaymentResult.ValidationErrorDescriptionTooLong
            : !System.Text.RegularExpressions.Regex.IsMatch(request.Description ?? "", Limits.CardStatementRegex) ? InitiateMobilePaymentResult.ValidationErrorDescriptionInvalidCharacters
            : InitiateMobilePaymentResult.Initiating;
        if (result != InitiateMobilePaymentResult.Initiating)
        {
            return Done(new InitiateMobilePaymentResponse { ResultCode = result, Message = Error("The amount or description is not allowed.") });
        }

        var id = Bank.NewId();
        Bank.ShopPayments.Add(new ShopPayment
        {
            Id = id, Shop = Customer.Name, PayeeIban = card.Account.Iban, Amount = request.Amount, Description = request.Description ?? $"Payment to {Customer.Name}", QrData = QrPrefix + id,
            Type = MobilePaymentType.P2P, Status = MobilePaymentStatus.InitiateSuccess
        });
        return Done(new InitiateMobilePaymentResponse { ResultCode = InitiateMobilePaymentResult.Initiating, PaymentHashedId = id });
    }

    public Task<GetDataMobilePaymentResponse> GetDataMobilePayment(GetDataMobilePaymentRequest request)
    {
        var payment = Bank.ShopPayments.FirstOrDefault(p => p.Id == request.PaymentHashedId);
        if (payment == null)
        {
            return Done(new GetDataMobilePaymentResponse { ResultCode = GetDataMobilePaymentResult.Error, Message = Error("Unknown payment.") });
        }

        var info = Info(payment);
        var waiting = request.PollingAction == MobilePaymentPollingAction.GetPushStatusPayment && payment.Status is MobilePaymentStatus.InitiateSuccess or MobilePaymentStatus.RetrieveSuccess;
        GetDataMobilePaymentParametersBase parameters = request.PollingAction switch
        {
            MobilePaymentPollingAction.RetrievePayment => new RetrieveGetDataMobilePaymentResponseParameters { Payment = info },
            MobilePaymentPollingAction.InitiatePayment => new InitiateGetDataMobilePaymentResponseParameters { Payment = info, QrCode = System.Text.Encoding.UTF8.GetBytes(payment.QrData) },
            MobilePaymentPollingAction.CancelPayment => new CancelGetDataMobilePaymentResponseParameters { Payment = info },
            MobilePaymentPollingAction.SignPayment => new SignGetDataMobilePaymentResponseParameters { Payment = info },
            _ => new GetPushStatusGetDataMobilePaymentResponseParameters { Payment = info, Status = payment.Status }
        };
        var result = payment.Status switch
        {
            MobilePaymentStatus.CancelSuccess => GetDataMobilePaymentResult.Cancelled,
            MobilePaymentStatus.SendAuthenticationResultError => GetDataMobilePaymentResult.Error,
            _ when request.PollingAction == MobilePaymentPollingAction.SignPayment && payment.Status != MobilePaymentStatus.PushStatusFinishedSuccess => GetDataMobilePaymentResult.Error,
            _ => waiting ? GetDataMobilePaymentResult.InProgress : GetDataMobilePaymentResult.Success
        };
        return Done(new GetDataMobilePaymentResponse { ResultCode = result, ResponseParameters = parameters, ContinuePolling = waiting, PollingIntervalInMs = 1000 });
    }

    public Task<CancelMobilePaymentResponse> CancelMobilePayment(CancelMobilePaymentRequest request)
    {
        var payment = Bank.ShopPayments.FirstOrDefault(p => p.Id == request.PaymentHashedId);
        if (payment == null || payment.Paid != null)
        {
            return Done(new CancelMobilePaymentResponse { ResultCode = CancelMobilePaymentResult.CancelError, Message = Error("This payment can no longer be cancelled.") });
        }

        payment.Status = MobilePaymentStatus.CancelSuccess;
        return Done(new CancelMobilePaymentResponse { ResultCode = CancelMobilePaymentResult.Cancelling });
    }

    public Task<MobilePaymentSignGetConfigResponse> MobilePaymentSignGetConfig(MobilePaymentSignGetConfigRequest request) => Done(ScaConfig<MobilePaymentSignGetConfigResponse>());

    public Task<MobilePaymentSignStartResponse> MobilePaymentSignStart(MobilePaymentSignStartRequest request)
    {
        var payment = Bank.ShopPayments.FirstOrDefault(p => p.Id == request.PaymentHashedId && p.Payer == Customer && p.Status == MobilePaymentStatus.RetrieveSuccess)
                      ?? throw new ActionRefusedException("This payment is not waiting for your signature.");
        var card = Subscription.Cards.FirstOrDefault(c => c.Model.HashedId == request.SelectedCardHashedId && c.IsDebit && c.Model.IsActive) ?? throw new ActionRefusedException("Choose one of your active debit cards.");
        return Done(StartScaSigning<MobilePaymentSignStartResponse>(request.SignStartRequestParameters, request.InstallationFileInfo, $"{payment.Amount:0.00} EUR to {payment.Shop}", response =>
        {
            Bank.UseDailyLimit(Customer, payment.Amount);
            Bank.Book(card.Account, payment.PayeeIban, payment.Shop, payment.Amount, payment.Description, type: 2, typeDescription: "Bancontact payment");
            payment.Status = MobilePaymentStatus.PushStatusFinishedSuccess;
            payment.Paid = DateTime.Now;
            Set(response, "SignFinishInfo", new MobilePaymentSignFinishInfo { PaymentHashedId = payment.Id });
        }));
    }

    public Task<MobilePaymentSignFinishResponse> MobilePaymentSignFinish(MobilePaymentSignFinishRequest request) =>
        Done(FinishScaSigning<MobilePaymentSignFinishResponse>(request.AuthenticationMethod, request.SignFinishRequestParameters));

    public Task<ShowBalanceSignGetConfigResponse> ShowBalanceSignGetConfig(ShowBalanceSignGetConfigRequest request) => Done(ScaConfig<ShowBalanceSignGetConfigResponse>());

    /// <summary>Showing the balances of the cards' accounts on the payment page needs a signature once.</summary>
    public Task<ShowBalanceSignStartResponse> ShowBalanceSignStart(ShowBalanceSignStartRequest request)
    {
        var cards = (request.CardHashedIds ?? []).Select(id => Subscription.Cards.FirstOrDefault(c => c.Model.HashedId == id) ?? throw new ActionRefusedException("Unknown card.")).ToList();
        return Done(StartScaSigning<ShowBalanceSignStartResponse>(request.SignStartRequestParameters, request.InstallationFileInfo, "balances on the payment page", response =>
        {
            cards.ForEach(c => c.ShowBalance = true);
            Set(response, "SignFinishInfo", new ShowBalanceSignFinishInfo
            {
                Cards = PaymentCards(), BankAccounts = Subscription.Accounts.Where(a => a.Model.Category == BankAccountCategory.Checking).Select(a => AccountModel(a, cards.Any(c => c.Account == a))).ToList()
            });
        }));
    }

    public Task<ShowBalanceSignFinishResponse> ShowBalanceSignFinish(ShowBalanceSignFinishRequest request) =>
        Done(FinishScaSigning<ShowBalanceSignFinishResponse>(request.AuthenticationMethod, request.SignFinishRequestParameters));

    public Task<HideBalanceResponse> HideBalance(HideBalanceRequest request)
    {
        foreach (var card in Subscription.Cards.Where(c => (request.CardHashedIds ?? []).Contains(c.Model.HashedId)))
        {
            card.ShowBalance = false;
        }

        return Done(new HideBalanceResponse { Cards = PaymentCards(), BankAccounts = Subscription.Accounts.Where(a => a.Model.Category == BankAccountCategory.Checking).Select(a => AccountModel(a, false)).ToList() });
    }

    public ShopPayment Find(string data) => data?.StartsWith(QrPrefix) == true ? Bank.ShopPayments.FirstOrDefault(p => p.QrData == data) : null;

    private List<MobilePaymentCardModel> PaymentCards() => Subscription.Cards.Where(c => c.IsDebit && c.Model.IsActive).Select(c => new MobilePaymentCardModel
    {
        HashedId = c.Model.HashedId, CardName = c.Model.Name, MaskedPan = "**** " + c.Model.Pan[^4..], CardType = c.Model.CardType, IsFavorite = Subscription.FavoritePaymentCard == c.Model.HashedId,
        BankAccount = AccountModel(c.Account, c.ShowBalance)
    }).ToList();

    private static MobilePaymentBankAccountModel AccountModel(Account account, bool withBalance) => new()
    {
        Category = account.Model.Category, BankAccountNumber = account.Iban, BankAccountName = account.Model.Name, BankAccountTypeDescription = account.Model.TypeDescription,
        BankAccountUserDescription = account.Model.UserDescription, Balance = withBalance ? account.Model.Balance : null
    };

    private static MobilePaymentInfoModel Info(ShopPayment payment) => new()
    {
        PaymentHashedId = payment.Id, Amount = payment.Amount, Currency = "EUR", Description = payment.Description, PayeeName = payment.Shop, PaymentDate = payment.Paid,
        PaymentType = payment.Type, PaymentStatus = payment.Status
    };
}

/// <summary>
/// QR codes: what a code holds (an EPC transfer, a Bancontact payment of this bank, a Payconiq code) and the EPC
/// code of a transfer to the customer's account. The code's contents are answered; drawing it is the app's part.
/// </summary>
public class QrController(Server server, ServerSession session) : BankController(server, session), IQrController
{
    public Task<ReadQrTransferResponse> ReadQrTransfer(ReadQrTransferRequest request)
    {
        var transfer = Epc(request.QrCode);
        return Done(new ReadQrTransferResponse { QrType = transfer?.ParseSuccess == true ? QrType.SctTransfer : QrType.Unknown, QrTransferSepa = transfer });
    }

    public Task<ReadQrCodeResponse> ReadQrCode(ReadQrCodeRequest request)
    {
        var code = request.QrCode?.Trim() ?? string.Empty;
        if (Epc(code) is { ParseSuccess: true } transfer)
        {
            return Done(new ReadQrCodeResponse { QrType = QrType.SctTransfer, ResponseParameters = new TransferReadQrResponseParameters { QrTransferSepa = transfer } });
        }

        if (code.StartsWith(MobilePaymentController.QrPrefix))
        {
            return Done(new ReadQrCodeResponse { QrType = QrType.Bancontact, ResponseParameters = new BancontactReadQrResponseParameters() });
        }

        return Done(code.StartsWith("https://payconiq.com/", StringComparison.OrdinalIgnoreCase)
            ? new ReadQrCodeResponse { QrType = QrType.Payconiq, ResponseParameters = new PayconiqReadQrResponseParameters { PayconiqDeepLink = "payconiq://" + code[8..], PayconiqUrlStore = "market://details?id=com.payconiq.customers" } }
            : new ReadQrCodeResponse { QrType = QrType.Unknown });
    }

    public Task<GenerateQrResponse> GenerateQr(GenerateQrRequest request) => Done(new GenerateQrResponse { QrCode = Payload(request.QrGeneration) });

    public Task<GenerateQrCodeResponse> GenerateQrCode(GenerateQrCodeRequest request) => Done(new GenerateQrCodeResponse { QrCode = Payload(request.QrGeneration) });

    /// <summary>The EPC069-12 contents of a transfer to one of the customer's accounts.</summary>
    private byte[] Payload(QrEpcGenerationModel generation)
    {
        var account = OwnAccount(generation?.BankAccountNumber);
        if (generation.Amount < 0 || generation.Amount > 999_999_999.99m || (generation.Statement?.Length ?? 0) > 140)
        {
            throw new ActionRefusedException("The amount or statement cannot go into a transfer code.");
        }

        var structured = Banking.IsStructuredStatement(generation.Statement);
        var lines = new[]
        {
            "BCD", "002", "1", "SCT", Banking.Bic, account.Model.NameHolder, account.Iban, generation.Amount > 0 ? "EUR" + generation.Amount.ToString("0.00", CultureInfo.InvariantCulture) : "", "",
            structured ? new string(generation.Statement.Where(char.IsDigit).ToArray()) : "", structured ? "" : generation.Statement ?? ""
        };
        return System.Text.Encoding.UTF8.GetBytes(string.Join("\n", lines).TrimEnd('\n'));
    }

    /// <summary>Reads an EPC069-12 transfer code; null when the text is none.</summary>
    public static QrTransferSepaModel Epc(string code)
    {
        var lines = (code ?? string.Empty).Replace("\r", "").Split('\n');
        if (lines.Length < 7 || lines[0] != "BCD" || lines[3] != "SCT")
        {
            return null;
        }

        string Line(int index) => lines.Length > index ? lines[index] : "";
        var amount = Line(7).StartsWith("EUR") && decimal.TryParse(Line(7)[3..], NumberStyles.Number, CultureInfo.InvariantCulture, out var value) ? value : 0;
        return new QrTransferSepaModel
        {
            ParseSuccess = Banking.IsValidIban(Line(6)), ServiceTag = lines[0], Version = lines[1], CharacterSet = CharacterSet.UTF8, Identification = lines[3], Bic = lines[4], Name = lines[5],
            BankAccountNumber = Banking.Plain(lines[6]), Amount = amount, Target = Line(8), StatementOgm = Line(9), Statement = Line(10), Info = Line(11)
        };
    }
}

/// <summary>Payconiq enrolment: the account Payconiq may debit, given after a signature with an authorization code for Payconiq's state.</summary>
public class PayconiqController(Server server, ServerSession session) : BankController(server, session), IPayconiqController
{
    public Task<GetPayconiqEnrollmentBankAccountsResponse> GetPayconiqEnrollmentBankAccounts(GetPayconiqEnrollmentBankAccountsRequest request) =>
        Done(new GetPayconiqEnrollmentBankAccountsResponse { EnrollmentBankAccounts = Accounts().Select(a => a.Model).ToList() });

    /// <summary>The customer's identity data are valid while the identity card is (it is renewed in time here).</summary>
    public Task<GetPayconiqKycInfoResponse> GetPayconiqKycInfo(GetPayconiqKycInfoRequest request) =>
        Done(new GetPayconiqKycInfoResponse { IsKycValid = Customer.BirthDate <= DateTime.Today.AddYears(-16), IsPayconiqEnrollmentEnabled = !Customer.OnlineTransactionsBlocked });

    public Task<PayconiqEnrollmentSignStartResponse> PayconiqEnrollmentSignStart(PayconiqEnrollmentSignStartRequest request)
    {
        var account = Accounts().FirstOrDefault(a => a.Is(request.BankAccountNumber)) ?? throw new ActionRefusedException("Payconiq can only use your checking accounts.");
        return Done(StartSigning<PayconiqEnrollmentSignStartResponse>(request.ClientCalculatedChallenge, request.InstallationFileInfo, $"Payconiq on {Banking.Format(account.Iban)}", response =>
        {
            var code = Bank.NewId();
            ((PayconiqEnrollmentSignFinishResponse)response).AuthorizationCode = code;
            Console.WriteLine($"[payconiq] {Customer.Name} enrolled {Banking.Format(account.Iban)}: authorization code {code}");
        }));
    }

    public Task<PayconiqEnrollmentSignFinishResponse> PayconiqEnrollmentSignFinish(PayconiqEnrollmentSignFinishRequest request) =>
        Done(FinishSigning<PayconiqEnrollmentSignFinishResponse>(request.Signature, request.AuthenticationMethod));

    private IEnumerable<Account> Accounts() => Subscription.Accounts.Where(a => a.Model.Category == BankAccountCategory.Checking && a.Model.AccessRights.Contains(BankAccountAccessRight.TransferDebit));
}

/// <summary>Payment files of a company: signed (once enough signatures are there they wait to be executed), then executed: each payment is booked.</summary>
public class PaymentFilesController(Server server, ServerSession session) : BankController(server, session), IPaymentFilesController
{
    public Task<GetPaymentFilesResponse> GetPaymentFiles(GetPaymentFilesRequest request)
    {
        var files = Subscription.PaymentFiles.Select(f => f.Model).Where(f =>
            (string.IsNullOrWhiteSpace(request.Name) || f.Name.Contains(request.Name.Trim(), StringComparison.OrdinalIgnoreCase)) && (request.DateFrom == null || f.DateCreation.Date >= request.DateFrom.Value.Date)
            && (request.DateTo == null || f.DateCreation.Date <= request.DateTo.Value.Date) && (request.StatusList == null || request.StatusList.Count == 0 || request.StatusList.Contains(f.Status))).ToList();
        return Done(new GetPaymentFilesResponse
        {
            PaymentFiles = files,
            PaymentFilesToBeSignedByUser = files.Where(f => f.SigningStatus == PaymentFileSigningStatus.CanSign).ToList(),
            PaymentFilesToBeSignedByOthers = files.Where(f => f.SigningStatus == PaymentFileSigningStatus.HasSigned).ToList(),
            PaymentFilesToExecute = files.Where(f => f.Status == PaymentFileStatus.SignedSufficient).ToList(),
            PaymentFilesInProgress = files.Where(f => f.Status == PaymentFileStatus.ReadyToProcess).ToList(),
            PaymentFilesInError = files.Where(f => f.Status is PaymentFileStatus.ProcessingError or PaymentFileStatus.ImportError).ToList()
        });
    }

    public Task<GetPaymentFileDetailResponse> GetPaymentFileDetail(GetPaymentFileDetailRequest request) => Done(new GetPaymentFileDetailResponse { PaymentFileDetail = Find(request.HashedIdPaymentFile).Detail });

    public Task<GetPaymentFileSubsetDetailResponse> GetPaymentFileSubsetDetail(GetPaymentFileSubsetDetailRequest request)
    {
        var file = Find(request.HashedIdPaymentFile);
        return Done(file.Transactions.TryGetValue(request.HashedIdPaymentFileSubset ?? "", out var transactions)
            ? new GetPaymentFileSubsetDetailResponse { PaymentFileSubsetDetail = new PaymentFileSubsetDetailModel { HashedId = request.HashedIdPaymentFileSubset, Transactions = transactions } }
            : new GetPaymentFileSubsetDetailResponse { ResultCode = GeneralResultCode.Error, Message = Error("Unknown part of the payment file.") });
    }

    public Task<SignPaymentFilesSignStartResponse> SignPaymentFilesSignStart(SignPaymentFilesSignStartRequest request)
    {
        var files = (request.HashedIds ?? []).Select(Find).ToList();
        if (files.Count == 0 || files.Any(f => f.Model.SigningStatus != PaymentFileSigningStatus.CanSign))
        {
            return Done(new SignPaymentFilesSignStartResponse { ResultCode = GeneralResultCode.Error, Message = Error("These payment files are not (all) waiting for your signature.") });
        }

        return Done(StartSigning<SignPaymentFilesSignStartResponse>(request.ClientCalculatedChallenge, request.InstallationFileInfo, string.Join(", ", files.Select(f => $"payment file {f.Model.Name}")), response =>
        {
            foreach (var file in files)
            {
                file.Detail.Signatures.Add(new PaymentFileSignatureModel { DateSignature = DateTime.Now, Name = Customer.Name });
                var enough = file.Detail.Signatures.Count >= file.SignaturesNeeded;
                file.Model.SigningStatus = enough ? PaymentFileSigningStatus.FullySigned : PaymentFileSigningStatus.HasSigned;
                file.Model.Status = enough ? PaymentFileStatus.SignedSufficient : PaymentFileStatus.SignedInsufficient;
                file.Model.DateSigningStatus = file.Model.DateStatus = DateTime.Now;
            }

            var finish = (SignPaymentFilesSignFinishResponse)response;
            finish.PaymentFilesSigningStatuses = files.ToDictionary(f => f.Model.HashedId, f => f.Model.SigningStatus);
            finish.DailyLimitOFP = new DailyLimitModel { Limit = Customer.DailyLimit, LimitRemaining = Customer.RemainingToday, IsLimitVisible = false };
        }));
    }

    public Task<SignPaymentFilesSignFinishResponse> SignPaymentFilesSignFinish(SignPaymentFilesSignFinishRequest request) =>
        Done(FinishSigning<SignPaymentFilesSignFinishResponse>(request.Signature, request.AuthenticationMethod));

    public Task<ExecutePaymentFilesResponse> ExecutePaymentFiles(ExecutePaymentFilesRequest request)
    {
        var files = (request.HashedIds ?? []).Select(Find).ToList();
        if (files.Count == 0 || files.Any(f => f.Model.Status != PaymentFileStatus.SignedSufficient))
        {
            return Done(new ExecutePaymentFilesResponse { ResultCode = GeneralResultCode.Error, Message = Error("Only fully signed payment files can be executed.") });
        }

        foreach (var file in files)
        {
            var failed = 0;
            foreach (var subset in file.Detail.Subsets)
            {
                var from = OwnAccount(subset.DebitIban);
                foreach (var payment in file.Transactions[subset.HashedId].Where(t => t.TransactionStatus == PaymentFileTransactionStatus.Active))
                {
                    try
                    {
                        Bank.Book(from, payment.CreditBankAccountNumber, payment.CreditName, payment.Amount, payment.Statement);
                    }
                    catch (ActionRefusedException refused)
                    {
                        failed++;
                        file.Detail.Validations.Add(new PaymentFileValidationModel { SequenceNumber = file.Detail.Validations.Count + 1, Code = "EXEC", Description = $"{payment.CreditName}: {refused.Message}", Type = PaymentFileValidationType.Error, ValidationDate = DateTime.Now });
                    }
                }
            }

            file.Model.Status = failed == 0 ? PaymentFileStatus.Processed : PaymentFileStatus.ProcessingError;
            file.Model.DateStatus = DateTime.Now;
            file.Model.IsRemovable = false;
        }

        return Done(new ExecutePaymentFilesResponse());
    }

    public Task<DeletePaymentFilesResponse> DeletePaymentFiles(DeletePaymentFilesRequest request)
    {
        var files = (request.HashedIds ?? []).Select(Find).ToList();
        if (files.Any(f => !f.Model.IsRemovable))
        {
            return Done(new DeletePaymentFilesResponse { ResultCode = GeneralResultCode.Error, Message = Error("An executed payment file cannot be deleted.") });
        }

        files.ForEach(f => Subscription.PaymentFiles.Remove(f));
        return Done(new DeletePaymentFilesResponse());
    }

    public Task<GetPaymentFileConfigResponse> GetPaymentFileConfig(GetPaymentFileConfigRequest request) =>
        Done(new GetPaymentFileConfigResponse { IsVerificationOfPayeeOptOut = Subscription.PaymentFiles.Count > 0 && Subscription.PaymentFiles.All(f => f.VerificationOfPayeeOptOut) });

    public Task<UpdatePaymentFileIsVerificationOfPayeeOptOutResponse> UpdatePaymentFileIsVerificationOfPayeeOptOut(UpdatePaymentFileIsVerificationOfPayeeOptOutRequest request)
    {
        Find(request.HashedIdPaymentFile).VerificationOfPayeeOptOut = request.IsVerificationOfPayeeOptOut;
        return Done(new UpdatePaymentFileIsVerificationOfPayeeOptOutResponse());
    }

    private PaymentFile Find(string hashedId) => Subscription.PaymentFiles.FirstOrDefault(f => f.Model.HashedId == hashedId) ?? throw new ActionRefusedException("Unknown payment file.");
}
