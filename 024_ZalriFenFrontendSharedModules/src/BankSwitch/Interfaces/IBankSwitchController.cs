/*
 * Async contract for the bank switch flow: it fetches an overview and config, validates an
 * application, and fetches conditions and their PDF. A sign start and sign finish pair then
 * creates the application. Each method takes its own request type and returns a task of the
 * matching response type.
 */
using System.Threading.Tasks;
using QuaroNo;
using ZalriFen.Frontend.Shared.Modules.BankSwitch.Requests;
using ZalriFen.Frontend.Shared.Modules.BankSwitch.Responses;

namespace ZalriFen.Frontend.Shared.Modules.BankSwitch.Interfaces
{
    public interface IBankSwitchController : IController
    {
        Task<GetBankSwitchOverviewResponse> GetBankSwitchOverview(GetBankSwitchOverviewRequest request);

        Task<GetBankSwitchConfigResponse> GetBankSwitchConfig(GetBankSwitchConfigRequest request);

        Task<ValidateBankSwitchApplicationResponse> ValidateBankSwitchApplication(ValidateBankSwitchApplicationRequest request);

        /// <summary>
        /// Conditions and their PDF come from two separate calls, each with its own request type.
        /// </summary>
        Task<GetBankSwitchConditionsResponse> GetBankSwitchConditions(GetBankSwitchConditionsRequest request);

        Task<GetBankSwitchConditionsPdfResponse> GetBankSwitchConditionsPdf(GetBankSwitchConditionsPdfRequest request);

        /// <summary>
        /// Initiate a bankswitch
        /// </summary>
        Task<CreateBankSwitchApplicationSignStartResponse> CreateBankSwitchApplicationSignStart(CreateBankSwitchApplicationSignStartRequest request);

        Task<CreateBankSwitchApplicationSignFinishResponse> CreateBankSwitchApplicationSignFinish(CreateBankSwitchApplicationSignFinishRequest request);
    }
}
