/*
 * Exposes beneficiary operations (listing, creating, modifying, deleting, validating, verifying
 * and signing) as asynchronous client calls. Each method does no work of its own: it hands its
 * request to the inherited PostAsync, along with a lambda that selects the matching
 * IBeneficiariesController member, and returns that task unchanged. The class keeps no state of
 * its own.
 */
using System;
using System.Threading.Tasks;
using DrameLix.Controller;
using DrameLix.Communication;

namespace MobileApp.Shared.Controllers
{
    using ZalriFen.Frontend.Shared.Modules.Beneficiaries.Interfaces;
    using ZalriFen.Frontend.Shared.Modules.Beneficiaries.Request;
    using ZalriFen.Frontend.Shared.Modules.Beneficiaries.Response;

    /// <summary>
    /// Being internal, it is visible only inside its assembly. IBeneficiariesController is also the
    /// base class's type argument, which lets the member-selecting lambdas below type-check against
    /// it.
    /// </summary>
    internal class BeneficiariesController : ClientControllerBase<IBeneficiariesController>, IBeneficiariesController
    {
        /// <summary>
        /// The IWebApiClient is passed straight to the base class; this constructor stores nothing
        /// itself.
        /// </summary>
        public BeneficiariesController(IWebApiClient webApiClient) : base(webApiClient)
        {
        }

        public Task<GetBeneficiariesResponse> GetBeneficiaries(GetBeneficiariesRequest request)
        {
            // The lambda names the interface member without invoking it. The generic arguments fix
            // the request and response types that PostAsync works with.
            return PostAsync<GetBeneficiariesRequest, GetBeneficiariesResponse>(x => x.GetBeneficiaries, request);
        }

        public Task<CreateBeneficiaryResponse> CreateBeneficiary(CreateBeneficiaryRequest request)
        {
            return PostAsync<CreateBeneficiaryRequest, CreateBeneficiaryResponse>(x => x.CreateBeneficiary, request);
        }

        public Task<ModifyBeneficiaryResponse> ModifyBeneficiary(ModifyBeneficiaryRequest request)
        {
            return PostAsync<ModifyBeneficiaryRequest, ModifyBeneficiaryResponse>(x => x.ModifyBeneficiary, request);
        }

        public Task<DeleteBeneficiaryResponse> DeleteBeneficiary(DeleteBeneficiaryRequest request)
        {
            return PostAsync<DeleteBeneficiaryRequest, DeleteBeneficiaryResponse>(x => x.DeleteBeneficiary, request);
        }

        public Task<ValidateBeneficiaryResponse> ValidateBeneficiary(ValidateBeneficiaryRequest request)
        {
            return PostAsync<ValidateBeneficiaryRequest, ValidateBeneficiaryResponse>(x => x.ValidateBeneficiary, request);
        }

        /// <summary>
        /// Obsolete without the error flag, so existing callers still compile with a warning. The
        /// call still goes through PostAsync like every other method here.
        /// </summary>
        [Obsolete("Please use BeneficiaryScaSignStart")]
        public Task<BeneficiarySignStartResponse> BeneficiarySignStart(BeneficiarySignStartRequest request)
        {
            return PostAsync<BeneficiarySignStartRequest, BeneficiarySignStartResponse>(x => x.BeneficiarySignStart, request);
        }

        [Obsolete("Please use BeneficiaryScaSignFinish")]
        public Task<BeneficiarySignFinishResponse> BeneficiarySignFinish(BeneficiarySignFinishRequest request)
        {
            return PostAsync<BeneficiarySignFinishRequest, BeneficiarySignFinishResponse>(x => x.BeneficiarySignFinish, request);
        }

        /// <summary>
        /// Start and finish are separate calls, each with its own request and response types, and
        /// this class keeps nothing between the two calls.
        /// </summary>
        public Task<BeneficiaryScaSignStartResponse> BeneficiaryScaSignStart(BeneficiaryScaSignStartRequest request)
        {
            return PostAsync<BeneficiaryScaSignStartRequest, BeneficiaryScaSignStartResponse>(x => x.BeneficiaryScaSignStart, request);
        }
        public Task<BeneficiaryScaSignFinishResponse> BeneficiaryScaSignFinish(BeneficiaryScaSignFinishRequest request)
        {
            return PostAsync<BeneficiaryScaSignFinishRequest, BeneficiaryScaSignFinishResponse>(x => x.BeneficiaryScaSignFinish, request);
        }

        public Task<BeneficiaryScaSignGetConfigResponse> BeneficiaryScaSignGetConfig(BeneficiaryScaSignGetConfigRequest request) 
        {
            return PostAsync<BeneficiaryScaSignGetConfigRequest, BeneficiaryScaSignGetConfigResponse>(x => x.BeneficiaryScaSignGetConfig, request);
        }

        /// <summary>
        /// Nothing is awaited or caught in this method, so any failure comes from PostAsync or its
        /// returned task.
        /// </summary>
        public Task<VerifyBeneficiaryResponse> VerifyBeneficiary(VerifyBeneficiaryRequest request)
        {
            return PostAsync<VerifyBeneficiaryRequest, VerifyBeneficiaryResponse>(x => x.VerifyBeneficiary, request);
        }
    }
}
