using System.Threading.Tasks;
using QuaroNo;
using ZalriFen.Frontend.Shared.Modules.BankAccountCreation.Requests;
using ZalriFen.Frontend.Shared.Modules.BankAccountCreation.Responses;

namespace ZalriFen.Frontend.Shared.Modules.BankAccountCreation.Interfaces
{
    /// <summary>
    /// Operations to list, open and cancel account requests; creation is a two step sign start then
    /// sign finish.
    /// </summary>
    public interface IBankAccountCreationController : IController
    {
        /// <summary>
        /// Gets all bank accounts that are being created at the moment
        /// </summary>
        Task<GetBankAccountCreationOverviewResponse> GetBankAccountCreationOverview(GetBankAccountCreationOverviewRequest request);

        /// <summary>
        /// Gets all bank accounts that are allowed to be created
        /// </summary>
        Task<GetAllowedBankAccountTypesResponse> GetAllowedBankAccountTypes(GetAllowedBankAccountTypesRequest request);

        /// <summary>
        /// Gets config for all available accounts on one request
        /// This will populate a carrousel of available account types
        /// to create
        /// </summary>
        Task<GetBankAccountCarouselConfigResponse> GetBankAccountCarouselConfig(GetBankAccountCarouselConfigRequest request);

        /// <summary>
        /// Gets some conditions by passing the selected creationtypes
        /// </summary>
        Task<GetBankAccountConditionsResponse> GetBankAccountConditions(GetBankAccountConditionsRequest request);

        /// <summary>
        /// Gets a Conditions PDF
        /// </summary>
        Task<GetBankAccountConditionPdfResponse> GetBankAccountConditionPdf(GetBankAccountConditionPdfRequest request);

        /// <summary>
        /// Cancel requested bankaccount, based on it's hashedid
        /// </summary>
        Task<CancelBankAccountResponse> CancelBankAccount(CancelBankAccountRequest request);

        /// <summary>
        /// Craete a bank account's signstart, validate if sign is requirec, requires the hashed id of the bank account
        /// </summary>
        Task<CreateBankAccountSignStartResponse> CreateBankAccountSignStart(CreateBankAccountSignStartRequest request);

        /// <summary>
        /// Create a bank account sign finish, hashed id returned by startsignresponse, will be put in requestsignmetadata needed for signing calculation
        /// </summary>
        Task<CreateBankAccountSignFinishResponse> CreateBankAccountSignFinish(CreateBankAccountSignFinishRequest request);
    }
}
