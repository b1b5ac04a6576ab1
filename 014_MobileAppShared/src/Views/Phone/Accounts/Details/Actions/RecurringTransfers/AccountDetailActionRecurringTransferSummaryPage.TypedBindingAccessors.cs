/*
 * Provides static accessors for values the summary page reads from its view model: a getter,
 * usually a setter, and numbered source functions for each property path. Each getter walks a path
 * such as view model, recurring transfer manager, validated transfer, debit party, using a nested
 * property pattern that fails if any hop is null. It then returns the leaf value paired with true.
 * A broken chain yields the default tuple instead, so a false second element marks "no value"
 * apart from a real null or zero leaf. Setters check the same chain and do nothing when it is
 * broken. Source functions return each object along the path in order, starting with the view
 * model at index 0.
 */
using MobileApp.Shared.Models.Accounts.Details.Actions.RecurringTransfers;
using MobileApp.Shared.ViewModels.Accounts.Details.Actions.RecurringTransfers;

namespace MobileApp.Shared.Views.Phone.Accounts.Details.Actions.RecurringTransfers;

/// <summary>
/// Represents a page for displaying a summary of recurring transfer account details.
/// </summary>
public partial class AccountDetailActionRecurringTransferSummaryPage
{
    
    /// <summary>
    /// Reads the manager's transfer action type. The pattern fails when either the view model or
    /// its manager is null, and then the default tuple (null, false) comes back. A present manager
    /// whose Type is null returns (null, true), so callers must look at the flag, not the value, to
    /// tell the two cases apart.
    /// </summary>
    private static (RecurringTransferActionType?, bool) GetTransferActionType(AccountDetailActionRecurringTransferSummaryViewModel viewModel)
    {
        // An empty or partial property pattern also checks that the object itself is non-null, so
        // this one test covers both the null view model and the null manager.
        return viewModel is not
               {
                   RecurringTransferManager: not null,
               }
            ? default
            : (viewModel.RecurringTransferManager.Type, true);
    }

    /// <summary>
    /// Writes a new action type onto the manager. It uses the same guard as the getter, so when the
    /// manager is absent the value is dropped without an exception.
    /// </summary>
    private static void SetTransferActionType(AccountDetailActionRecurringTransferSummaryViewModel viewModel, RecurringTransferActionType? value)
    {
        if (viewModel is not
            {
                RecurringTransferManager: not null,
            } ) return;

        viewModel.RecurringTransferManager.Type = value;
    }

    /// <summary>
    /// Source 0 of the action type path is always the view model itself.
    /// </summary>
    private static object TransferActionTypeSource0(AccountDetailActionRecurringTransferSummaryViewModel viewModel)
    {
        return viewModel;
    }

    /// <summary>
    /// Source 1 is the manager that owns Type. It is read without a null check, so it may return
    /// null when the manager is not yet set.
    /// </summary>
    private static object TransferActionTypeSource1(AccountDetailActionRecurringTransferSummaryViewModel viewModel)
    {
        return viewModel.RecurringTransferManager;
    }

    /// <summary>
    /// Reads the validated transfer's type description through three hops. Example: a non-null
    /// manager whose ValidatedRecurringTransfer is null fails the inner pattern, so the result is
    /// (null, false) rather than an exception.
    /// </summary>
    private static (string, bool) GetTypeDescription(AccountDetailActionRecurringTransferSummaryViewModel viewModel)
    {
        return viewModel is not
               {
                   RecurringTransferManager:
                   {
                       ValidatedRecurringTransfer: not null,
                   },
               }
            ? default
            : (viewModel.RecurringTransferManager.ValidatedRecurringTransfer.TypeDescription, true);
    }

    /// <summary>
    /// Mirrors GetTypeDescription. The write only happens when both the manager and the validated
    /// transfer exist, so setting a description before validation has produced a transfer has no
    /// effect.
    /// </summary>
    private static void SetTypeDescription(AccountDetailActionRecurringTransferSummaryViewModel viewModel, string value)
    {
        if (viewModel is not
            {
                RecurringTransferManager:
                {
                    ValidatedRecurringTransfer: not null,
                },
            } ) return;

        viewModel.RecurringTransferManager.ValidatedRecurringTransfer.TypeDescription = value;
    }

    private static object TypeDescriptionSource0(AccountDetailActionRecurringTransferSummaryViewModel viewModel)
    {
        return viewModel;
    }

    private static object TypeDescriptionSource1(AccountDetailActionRecurringTransferSummaryViewModel viewModel)
    {
        return viewModel.RecurringTransferManager;
    }

    /// <summary>
    /// Source 2 is the validated transfer that owns TypeDescription. It follows the manager without
    /// checking it for null.
    /// </summary>
    private static object TypeDescriptionSource2(AccountDetailActionRecurringTransferSummaryViewModel viewModel)
    {
        return viewModel.RecurringTransferManager.ValidatedRecurringTransfer;
    }

    /// <summary>
    /// Amount sits directly on the view model. The empty pattern { } matches any non-null object,
    /// so only a null view model produces (null, false).
    /// </summary>
    private static (string, bool) GetAmount(AccountDetailActionRecurringTransferSummaryViewModel viewModel)
    {
        return viewModel is not
            {
            }
            ? default
            : (viewModel.Amount, true);
    }

    /// <summary>
    /// Stores the amount straight on the view model. Like the getter, it skips only when the view
    /// model is null.
    /// </summary>
    private static void SetAmount(AccountDetailActionRecurringTransferSummaryViewModel viewModel, string value)
    {
        if (viewModel is not
            {
            } ) return;

        viewModel.Amount = value;
    }

    private static object AmountSource0(AccountDetailActionRecurringTransferSummaryViewModel viewModel)
    {
        return viewModel;
    }

    /// <summary>
    /// Reads the debit party's name through four hops: view model, manager, validated transfer,
    /// TransferDebit. A null at any hop gives (null, false), and an existing debit with a null Name
    /// gives (null, true).
    /// </summary>
    private static (string, bool) GetDebitName(AccountDetailActionRecurringTransferSummaryViewModel viewModel)
    {
        return viewModel is not
               {
                   RecurringTransferManager:
                   {
                       ValidatedRecurringTransfer:
                       {
                           TransferDebit: not null,
                       },
                   },
               }
            ? default
            : (viewModel.RecurringTransferManager.ValidatedRecurringTransfer.TransferDebit.Name, true);
    }

    /// <summary>
    /// Writes the debit name only when the whole chain down to TransferDebit is non-null. Otherwise
    /// the value is discarded.
    /// </summary>
    private static void SetDebitName(AccountDetailActionRecurringTransferSummaryViewModel viewModel, string value)
    {
        if (viewModel is not
            {
                RecurringTransferManager:
                {
                    ValidatedRecurringTransfer:
                    {
                        TransferDebit: not null,
                    },
                },
            } ) return;

        viewModel.RecurringTransferManager.ValidatedRecurringTransfer.TransferDebit.Name = value;
    }

    private static object DebitNameSource0(AccountDetailActionRecurringTransferSummaryViewModel viewModel)
    {
        return viewModel;
    }

    private static object DebitNameSource1(AccountDetailActionRecurringTransferSummaryViewModel viewModel)
    {
        return viewModel.RecurringTransferManager;
    }

    private static object DebitNameSource2(AccountDetailActionRecurringTransferSummaryViewModel viewModel)
    {
        return viewModel.RecurringTransferManager.ValidatedRecurringTransfer;
    }

    /// <summary>
    /// Source 3 is the debit party itself, the deepest object on this path and the owner of Name.
    /// </summary>
    private static object DebitNameSource3(AccountDetailActionRecurringTransferSummaryViewModel viewModel)
    {
        return viewModel.RecurringTransferManager.ValidatedRecurringTransfer.TransferDebit;
    }

    /// <summary>
    /// FromDescription lives on the view model, so this uses the same single-hop guard as Amount.
    /// </summary>
    private static (string, bool) GetFromDescription(AccountDetailActionRecurringTransferSummaryViewModel viewModel)
    {
        return viewModel is not
            {
            }
            ? default
            : (viewModel.FromDescription, true);
    }

    private static void SetFromDescription(AccountDetailActionRecurringTransferSummaryViewModel viewModel, string value)
    {
        if (viewModel is not
            {
            } ) return;

        viewModel.FromDescription = value;
    }

    private static object FromDescriptionSource0(AccountDetailActionRecurringTransferSummaryViewModel viewModel)
    {
        return viewModel;
    }

    /// <summary>
    /// Reads the payee verification flag from the beneficiary manager. When the manager or the
    /// beneficiary manager is missing, the default tuple is (false, false), so a false flag means
    /// the chain was broken rather than that verification is off.
    /// </summary>
    private static (bool, bool) GetPayeeVerificationEnabled(AccountDetailActionRecurringTransferSummaryViewModel viewModel)
    {
        return viewModel is not
               {
                   RecurringTransferManager:
                   {
                       BeneficiaryManager: not null,
                   },
               }
            ? default
            : (viewModel.RecurringTransferManager.BeneficiaryManager.IsVerificationOfPayeeEnabled, true);
    }

    private static object PayeeVerificationEnabledSource0(AccountDetailActionRecurringTransferSummaryViewModel viewModel)
    {
        return viewModel;
    }

    /// <summary>
    /// Source 1 of the verification path is the recurring transfer manager, which holds
    /// BeneficiaryManager.
    /// </summary>
    private static object PayeeVerificationEnabledSource1(AccountDetailActionRecurringTransferSummaryViewModel viewModel)
    {
        return viewModel.RecurringTransferManager;
    }

    private static object PayeeVerificationEnabledSource2(AccountDetailActionRecurringTransferSummaryViewModel viewModel)
    {
        return viewModel.RecurringTransferManager.BeneficiaryManager;
    }

    /// <summary>
    /// Reads the credit party's name along the same four-hop pattern as the debit name, but ending
    /// at TransferCredit instead of TransferDebit.
    /// </summary>
    private static (string, bool) GetCreditName(AccountDetailActionRecurringTransferSummaryViewModel viewModel)
    {
        return viewModel is not
               {
                   RecurringTransferManager:
                   {
                       ValidatedRecurringTransfer:
                       {
                           TransferCredit: not null,
                       },
                   },
               }
            ? default
            : (viewModel.RecurringTransferManager.ValidatedRecurringTransfer.TransferCredit.Name, true);
    }

    private static void SetCreditName(AccountDetailActionRecurringTransferSummaryViewModel viewModel, string value)
    {
        if (viewModel is not
            {
                RecurringTransferManager:
                {
                    ValidatedRecurringTransfer:
                    {
                        TransferCredit: not null,
                    },
                },
            } ) return;

        viewModel.RecurringTransferManager.ValidatedRecurringTransfer.TransferCredit.Name = value;
    }

    private static object CreditNameSource0(AccountDetailActionRecurringTransferSummaryViewModel viewModel)
    {
        return viewModel;
    }

    private static object CreditNameSource1(AccountDetailActionRecurringTransferSummaryViewModel viewModel)
    {
        return viewModel.RecurringTransferManager;
    }

    private static object CreditNameSource2(AccountDetailActionRecurringTransferSummaryViewModel viewModel)
    {
        return viewModel.RecurringTransferManager.ValidatedRecurringTransfer;
    }

    private static object CreditNameSource3(AccountDetailActionRecurringTransferSummaryViewModel viewModel)
    {
        return viewModel.RecurringTransferManager.ValidatedRecurringTransfer.TransferCredit;
    }

    /// <summary>
    /// Reads the credit party's bank account number. It applies the same guard as GetCreditName, so
    /// both values appear or vanish together, depending on whether TransferCredit is reachable.
    /// </summary>
    private static (string, bool) GetCreditAccountNumber(AccountDetailActionRecurringTransferSummaryViewModel viewModel)
    {
        return viewModel is not
               {
                   RecurringTransferManager:
                   {
                       ValidatedRecurringTransfer:
                       {
                           TransferCredit: not null,
                       },
                   },
               }
            ? default
            : (viewModel.RecurringTransferManager.ValidatedRecurringTransfer.TransferCredit.BankAccountNumber, true);
    }

    /// <summary>
    /// Updates the credit account number in place on the TransferCredit object, the same instance
    /// that GetCreditName and SetCreditName use. Nothing happens when any hop is null.
    /// </summary>
    private static void SetCreditAccountNumber(AccountDetailActionRecurringTransferSummaryViewModel viewModel, string value)
    {
        if (viewModel is not
            {
                RecurringTransferManager:
                {
                    ValidatedRecurringTransfer:
                    {
                        TransferCredit: not null,
                    },
                },
            } ) return;

        viewModel.RecurringTransferManager.ValidatedRecurringTransfer.TransferCredit.BankAccountNumber = value;
    }

    private static object CreditAccountNumberSource0(AccountDetailActionRecurringTransferSummaryViewModel viewModel)
    {
        return viewModel;
    }

    private static object CreditAccountNumberSource1(AccountDetailActionRecurringTransferSummaryViewModel viewModel)
    {
        return viewModel.RecurringTransferManager;
    }

    private static object CreditAccountNumberSource2(AccountDetailActionRecurringTransferSummaryViewModel viewModel)
    {
        return viewModel.RecurringTransferManager.ValidatedRecurringTransfer;
    }

    private static object CreditAccountNumberSource3(AccountDetailActionRecurringTransferSummaryViewModel viewModel)
    {
        return viewModel.RecurringTransferManager.ValidatedRecurringTransfer.TransferCredit;
    }

    /// <summary>
    /// Reads exactly the same IsVerificationOfPayeeEnabled property as GetPayeeVerificationEnabled,
    /// through the same guard. The two accessor sets therefore always report equal values for the
    /// same view model, and its sources match index for index.
    /// </summary>
    private static (bool, bool) GetSecondPayeeVerificationEnabled(AccountDetailActionRecurringTransferSummaryViewModel viewModel)
    {
        return viewModel is not
               {
                   RecurringTransferManager:
                   {
                       BeneficiaryManager: not null,
                   },
               }
            ? default
            : (viewModel.RecurringTransferManager.BeneficiaryManager.IsVerificationOfPayeeEnabled, true);
    }

    private static object SecondPayeeVerificationEnabledSource0(AccountDetailActionRecurringTransferSummaryViewModel viewModel)
    {
        return viewModel;
    }

    private static object SecondPayeeVerificationEnabledSource1(AccountDetailActionRecurringTransferSummaryViewModel viewModel)
    {
        return viewModel.RecurringTransferManager;
    }

    private static object SecondPayeeVerificationEnabledSource2(AccountDetailActionRecurringTransferSummaryViewModel viewModel)
    {
        return viewModel.RecurringTransferManager.BeneficiaryManager;
    }

    /// <summary>
    /// Returns the beneficiary manager's verification model. The default here is (null, false),
    /// since the model type is a reference type in the fully qualified namespace shown.
    /// </summary>
    private static (ZalriFen.Frontend.Shared.Modules.Beneficiaries.Models.BeneficiaryVerificationModel, bool) GetBeneficiaryVerification(AccountDetailActionRecurringTransferSummaryViewModel viewModel)
    {
        return viewModel is not
               {
                   RecurringTransferManager:
                   {
                       BeneficiaryManager: not null,
                   },
               }
            ? default
            : (viewModel.RecurringTransferManager.BeneficiaryManager.BeneficiaryVerification, true);
    }

    /// <summary>
    /// Replaces the verification model on the beneficiary manager. The assignment is skipped when
    /// the recurring transfer manager or its beneficiary manager is null.
    /// </summary>
    private static void SetBeneficiaryVerification(AccountDetailActionRecurringTransferSummaryViewModel viewModel, ZalriFen.Frontend.Shared.Modules.Beneficiaries.Models.BeneficiaryVerificationModel value)
    {
        if (viewModel is not
            {
                RecurringTransferManager:
                {
                    BeneficiaryManager: not null,
                },
            } ) return;

        viewModel.RecurringTransferManager.BeneficiaryManager.BeneficiaryVerification = value;
    }

    private static object BeneficiaryVerificationSource0(AccountDetailActionRecurringTransferSummaryViewModel viewModel)
    {
        return viewModel;
    }

    private static object BeneficiaryVerificationSource1(AccountDetailActionRecurringTransferSummaryViewModel viewModel)
    {
        return viewModel.RecurringTransferManager;
    }

    private static object BeneficiaryVerificationSource2(AccountDetailActionRecurringTransferSummaryViewModel viewModel)
    {
        return viewModel.RecurringTransferManager.BeneficiaryManager;
    }

    /// <summary>
    /// Exposes the view model's more-info command, an IAsyncRelayCommand from the CommunityToolkit
    /// MVVM library. Only a null view model yields (null, false).
    /// </summary>
    private static (CommunityToolkit.Mvvm.Input.IAsyncRelayCommand, bool) GetMoreInfoCommand(AccountDetailActionRecurringTransferSummaryViewModel viewModel)
    {
        return viewModel is not
            {
            }
            ? default
            : (viewModel.BeneficiaryVerificationMoreInfoCommand, true);
    }

    private static object MoreInfoCommandSource0(AccountDetailActionRecurringTransferSummaryViewModel viewModel)
    {
        return viewModel;
    }

    /// <summary>
    /// Reads the statement text from the validated transfer. A missing manager or transfer gives
    /// (null, false).
    /// </summary>
    private static (string, bool) GetStatement(AccountDetailActionRecurringTransferSummaryViewModel viewModel)
    {
        return viewModel is not
               {
                   RecurringTransferManager:
                   {
                       ValidatedRecurringTransfer: not null,
                   },
               }
            ? default
            : (viewModel.RecurringTransferManager.ValidatedRecurringTransfer.Statement, true);
    }

    private static void SetStatement(AccountDetailActionRecurringTransferSummaryViewModel viewModel, string value)
    {
        if (viewModel is not
            {
                RecurringTransferManager:
                {
                    ValidatedRecurringTransfer: not null,
                },
            } ) return;

        viewModel.RecurringTransferManager.ValidatedRecurringTransfer.Statement = value;
    }

    private static object StatementSource0(AccountDetailActionRecurringTransferSummaryViewModel viewModel)
    {
        return viewModel;
    }

    private static object StatementSource1(AccountDetailActionRecurringTransferSummaryViewModel viewModel)
    {
        return viewModel.RecurringTransferManager;
    }

    private static object StatementSource2(AccountDetailActionRecurringTransferSummaryViewModel viewModel)
    {
        return viewModel.RecurringTransferManager.ValidatedRecurringTransfer;
    }

    /// <summary>
    /// Reads the transfer's start date. Because DateTime is a value type, a broken chain returns
    /// (default(DateTime), false), and only the flag shows that no real date was read.
    /// </summary>
    private static (System.DateTime, bool) GetStartDate(AccountDetailActionRecurringTransferSummaryViewModel viewModel)
    {
        return viewModel is not
               {
                   RecurringTransferManager:
                   {
                       ValidatedRecurringTransfer: not null,
                   },
               }
            ? default
            : (viewModel.RecurringTransferManager.ValidatedRecurringTransfer.StartDate, true);
    }

    /// <summary>
    /// Writes the start date back onto the validated transfer under the same two-level guard.
    /// Without a validated transfer the new date is lost.
    /// </summary>
    private static void SetStartDate(AccountDetailActionRecurringTransferSummaryViewModel viewModel, System.DateTime value)
    {
        if (viewModel is not
            {
                RecurringTransferManager:
                {
                    ValidatedRecurringTransfer: not null,
                },
            } ) return;

        viewModel.RecurringTransferManager.ValidatedRecurringTransfer.StartDate = value;
    }

    private static object StartDateSource0(AccountDetailActionRecurringTransferSummaryViewModel viewModel)
    {
        return viewModel;
    }

    private static object StartDateSource1(AccountDetailActionRecurringTransferSummaryViewModel viewModel)
    {
        return viewModel.RecurringTransferManager;
    }

    private static object StartDateSource2(AccountDetailActionRecurringTransferSummaryViewModel viewModel)
    {
        return viewModel.RecurringTransferManager.ValidatedRecurringTransfer;
    }

    /// <summary>
    /// Reads the frequency description from the validated transfer under the same guard as the
    /// statement and start date. A null manager or transfer gives (null, false).
    /// </summary>
    private static (string, bool) GetFrequencyTypeDescription(AccountDetailActionRecurringTransferSummaryViewModel viewModel)
    {
        return viewModel is not
               {
                   RecurringTransferManager:
                   {
                       ValidatedRecurringTransfer: not null,
                   },
               }
            ? default
            : (viewModel.RecurringTransferManager.ValidatedRecurringTransfer.FrequencyTypeDescription, true);
    }
}
