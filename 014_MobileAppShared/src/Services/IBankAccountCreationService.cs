using MobileApp.Shared.Models.Common;
using System.Collections.Generic;
using System.Threading.Tasks;
using ZalriFen.Frontend.Shared.Modules.BankAccount.Enums;
using ZalriFen.Frontend.Shared.Modules.BankAccountCreation.Enums;
using ZalriFen.Frontend.Shared.Modules.BankAccountCreation.Models;
using ZalriFen.Frontend.Shared.Modules.BankAccountCreation.Responses;
using ZalriFen.Frontend.Shared.Modules.Authentication.Enums;

namespace MobileApp.Shared.Services
{
    /// <summary>
    /// Service to handle bank account creation (opening new accounts/products).
    /// </summary>
    public interface IBankAccountCreationService
    {
        /// <summary>
        /// Get the allowed bank account creation types for an authenticated client.
        /// </summary>
        Task<ControllerResult<GetAllowedBankAccountTypesResponse>> GetAccountTypes();

        /// <summary>
        /// Get carousel configuration containing categories and accounts.
        /// </summary>
        /// <param name="allowedTypes">Allowed creation types.</param>
        /// <param name="allowedCategories">Optional filter for allowed categories.</param>
        Task<GetBankAccountCarouselConfigResponse> GetCarouselInfo(IEnumerable<BankAccountCreationType> allowedTypes,
            IEnumerable<BankAccountCategory> allowedCategories = null);

        /// <summary>
        /// Get conditions for a specific account type.
        /// </summary>
        /// <param name="accountType">Account creation type.</param>
        Task<ControllerResult<GetBankAccountConditionsResponse>> GetConditions(
            BankAccountCreationType accountType);

        /// <summary>
        /// Download a condition document.
        /// </summary>
        /// <param name="condition">Condition model.</param>
        Task<ControllerResult<GetBankAccountConditionPdfResponse>> DownloadCondition(ConditionModel condition);

        /// <summary>
        /// Get users pending (unsigned) account creations
        /// </summary>
        Task<IEnumerable<BankAccountCreationModel>> GetPendingAccounts();

        /// <summary>
        /// Called after the first signing step in the signing flow.
        /// </summary>
        /// <param name="accountType">Account type.</param>
        /// <param name="challenge">Crypto challenge.</param>
        /// <param name="installationFileName">Installation file name.</param>
        /// <param name="installationFileBytes">Installation file bytes.</param>
        Task<ControllerResult<CreateBankAccountSignStartResponse>> StartSigningAccountCreation(
            BankAccountCreationType accountType, string challenge,
            string installationFileName, byte[] installationFileBytes);

        /// <summary>
        /// Called after the second signing step in the signing flow.
        /// </summary>
        /// <param name="signStartResponse">Model returned after the first signing step.</param>
        /// <param name="authenticationMethod">Authentication method.</param>
        /// <param name="pin">PIN for PKI, verification code for itsme.</param>
        Task<ControllerResult<CreateBankAccountSignFinishResponse>> FinishSigningAccountCreation(
            CreateBankAccountSignStartResponse signStartResponse, AuthenticationMethod authenticationMethod,
            string pin);
    }
}
