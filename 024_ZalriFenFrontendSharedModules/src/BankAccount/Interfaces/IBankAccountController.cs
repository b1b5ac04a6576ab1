using System.Threading.Tasks;
using QuaroNo;
using ZalriFen.Frontend.Shared.Modules.BankAccount.Requests;
using ZalriFen.Frontend.Shared.Modules.BankAccount.Responses;

namespace ZalriFen.Frontend.Shared.Modules.BankAccount.Interfaces
{
    /// <summary>
    /// Operations on the user's bank accounts.
    /// </summary>
    public interface IBankAccountController : IController
    {
        /// <summary>
        // Gets all bankaccounts of a user, retrieved from X2 StartBankAccountList(2), this will be enriched with balances from X9
        /// </summary>
        Task<GetBankAccountsResponse> GetBankAccounts(GetBankAccountsRequest request);

        /// <summary>
        // Gets details of given bankaccounts of a user, retrieved from X2 StartBankAccountList(4), this will be enriched with balances from X9
        // without bankaccountinformation, this will not contain all information
        /// </summary>
        Task<GetBankAccountDetailsResponse> GetBankAccountDetails(GetBankAccountDetailsRequest request);

        /// <summary>
        /// Modify UserDescription for a bank account Ex. instead of student account use child account
        /// </summary>
        Task<ModifyBankAccountUserDescriptionResponse> ModifyBankAccountUserDescription(ModifyBankAccountUserDescriptionRequest request);

        /// <summary>
        ///  Get FiscaleCeilings to raise
        /// </summary>
        Task<GetFiscalInfoResponse> GetFiscalCeilingInfo(GetFiscalInfoRequest request);

        /// <summary>
        ///  Increase the ceiling to allow tax deduction for deposits on saving accounts
        /// </summary>
        Task<RaiseFiscalCeilingSignStartResponse> RaiseFiscalCeilingSignStart(RaiseFiscalCeilingSignStartRequest request);

        /// <summary>
        ///  Increase the ceiling to allow tax deduction for deposits on saving accounts
        /// </summary>
        Task<RaiseFiscalCeilingSignFinishResponse> RaiseFiscalCeilingSignFinish(RaiseFiscalCeilingSignFinishRequest request);
    }
}
