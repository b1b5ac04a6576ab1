using MobileApp.Shared.Models.Common;
using MobileApp.Shared.Services;
using ZalriFen.Frontend.Shared.Modules.BankAccount.Models;
using ZalriFen.Frontend.Shared.Modules.BankSwitch.Enums;
using ZalriFen.Frontend.Shared.Modules.BankSwitch.Models;
using ZalriFen.Frontend.Shared.Modules.BankSwitch.Responses;
using System.Collections.Generic;
using System.Threading.Tasks;
using ZalriFen.Frontend.Shared.Modules.Authentication.Enums;

namespace MobileApp.Shared.Services
{
    /// <summary>
    /// Bank switch flow. The order is configuration, then eligible accounts and conditions, then
    /// ValidateBankSwitchApplication. The validation id it returns is passed to
    /// CreateBankSwitchApplicationSignStart together with the crypto challenge and the installation
    /// file. The start response then goes into CreateBankSwitchApplicationSignFinish. For Pki the
    /// pin argument holds the PIN; for Itsme it holds the signing code. An application that was not
    /// validated cannot be started, because the validation id is needed. Applications that are not
    /// signed remain pending and are returned by GetPendingBankSwitches.
    /// </summary>
    public interface IBankSwitchService
    {
        /// <summary>
        /// Get users pending (unsigned) bankswitches
        /// </summary>
        Task<IEnumerable<BankSwitchOverviewModel>> GetPendingBankSwitches();

        /// <summary>
        /// Get confiugration for a new bankswitch
        /// </summary>
        Task<ControllerResult<GetBankSwitchConfigResponse>> GetBankSwitchConfiguration();

        /// <summary>
        /// Get users' eligble/moveable bankaccounts
        /// </summary>
        Task<IEnumerable<BankAccountModel>> GetEligibleAccounts();

        /// <summary>
        /// Get conditions for a specific bankswitch type.
        /// </summary>
        /// <param name="accountType">AccountType.</param>
        Task<ControllerResult<GetBankSwitchConditionsResponse>> GetConditions(
            BankSwitchAccountType accountType);

        /// <summary>
        /// Download a condition document.
        /// </summary>
        /// <param name="conditionId">Condition ID.</param>
        Task<ControllerResult<GetBankSwitchConditionsPdfResponse>> DownloadCondition(string conditionId);

        /// <summary>
        /// Validate the given <see cref="BankSwitchApplicationModel"/>
        /// </summary>
        /// <param name="bankSwitchApplication">The bankswitch application to be validated</param>
        Task<ControllerResult<ValidateBankSwitchApplicationResponse>> ValidateBankSwitchApplication(BankSwitchApplicationModel bankSwitchApplication);

        /// <summary>
        /// Start the signing process by creating a signing process for the <see cref="BankSwitchApplicationModel"/> id.
        /// </summary>
        /// <param name="bankSwitchApplication">The application to be requested and signed</param>
        /// <param name="validationId">The id to be used to validate the <see cref="BankSwitchApplicationModel"/> for the request to proceed</param>
        /// <param name="challenge">Challenge provided by .indexController.challengeInput</param>
        /// <param name="installationFileName">Filename retrieved by .indexController.fingeredRadioButtonGroupSelect</param>
        /// <param name="installationFileBytes">Bytes retrieved by .indexController.fingeredRadioButtonGroupSelect</param>
        /// <returns>A signing id and signing information to be used to finish the request</returns>
        Task<ControllerResult<CreateBankSwitchApplicationSignStartResponse>> CreateBankSwitchApplicationSignStart(BankSwitchApplicationModel bankSwitchApplication, string validationId, string challenge,
            string installationFileName, byte[] installationFileBytes);

        /// <summary>
        /// Finish the signing process and create the bankswitch application
        /// </summary>
        /// <param name="signStartResponse">The response of CreateBankSwitchApplicationSignStart</param>
        /// <param name="authenticationMethod">The authentication method (<see cref="AuthenticationMethod"/>)</param>
        /// <param name="pin">In case authenticationMethod is Pki, this contains the user's pin value; in case authenticationMethod is Itsme, this contains the entered signing code</param>
        Task<ControllerResult<CreateBankSwitchApplicationSignFinishResponse>> CreateBankSwitchApplicationSignFinish(CreateBankSwitchApplicationSignStartResponse signStartResponse,
            AuthenticationMethod authenticationMethod,
            string pin);
    }
}
