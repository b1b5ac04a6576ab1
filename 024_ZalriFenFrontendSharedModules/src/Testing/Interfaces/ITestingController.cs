/*
 * Declares the simulation calls that a controller exposes beyond IController: login, logout,
 * several session actions, and a load test built from beneficiary verification requests.
 */
using System.Collections.Generic;
using QuaroNo;
using ZalriFen.Frontend.Shared.Modules.Beneficiaries.Request;
using ZalriFen.Frontend.Shared.Modules.Testing.Request;
using ZalriFen.Frontend.Shared.Modules.Testing.Response;

namespace ZalriFen.Frontend.Shared.Modules.Testing.Interfaces
{
    public interface ITestingController : IController
    {
        System.Threading.Tasks.Task<SimulateLoginResponse> SimulateLogin(SimulateLoginRequest request);

        /// <summary>
        /// SimulateSessionAction1, 2, 3 and SimulateSessionActionError all share one request type
        /// and one response type, so callers tell them apart only by method.
        /// </summary>
        System.Threading.Tasks.Task<SimulateSessionActionResponse> SimulateSessionAction1(SimulateSessionActionRequest request);

        System.Threading.Tasks.Task<SimulateSessionActionResponse> SimulateSessionAction2(SimulateSessionActionRequest request);

        System.Threading.Tasks.Task<SimulateSessionActionResponse> SimulateSessionAction3(SimulateSessionActionRequest request);

        System.Threading.Tasks.Task<SimulateSessionActionResponse> SimulateSessionActionError(SimulateSessionActionRequest request);

        System.Threading.Tasks.Task<SimulateLogoutResponse> SimulateLogout(SimulateLogoutRequest request);

        /// <summary>
        /// This method returns a bare Task with no result. As far as the signature goes, the two
        /// int parameters accept any value, including zero or negatives.
        /// </summary>
        System.Threading.Tasks.Task SimulateSurePayLoadTest(List<VerifyBeneficiaryRequest> request, int stressTestDurationMinutes, int parallelTasksCount);
    }

}
