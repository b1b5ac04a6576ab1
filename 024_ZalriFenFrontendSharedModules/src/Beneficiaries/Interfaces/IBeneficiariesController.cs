/*
 * Declares the asynchronous beneficiary operations a controller exposes: listing, creating,
 * modifying, deleting, validating and verifying beneficiaries, plus signing calls. Each member
 * takes one request object and returns a Task of the response type with the matching name, and the
 * interface also extends IController.
 */
using System;
using System.Threading.Tasks;
using QuaroNo;
using ZalriFen.Frontend.Shared.Modules.Beneficiaries.Request;
using ZalriFen.Frontend.Shared.Modules.Beneficiaries.Response;

namespace ZalriFen.Frontend.Shared.Modules.Beneficiaries.Interfaces
{
    public interface IBeneficiariesController : IController
    {
        Task<GetBeneficiariesResponse> GetBeneficiaries(GetBeneficiariesRequest request);
        Task<CreateBeneficiaryResponse> CreateBeneficiary(CreateBeneficiaryRequest request);
        Task<ModifyBeneficiaryResponse> ModifyBeneficiary(ModifyBeneficiaryRequest request);
        Task<DeleteBeneficiaryResponse> DeleteBeneficiary(DeleteBeneficiaryRequest request);
        Task<ValidateBeneficiaryResponse> ValidateBeneficiary(ValidateBeneficiaryRequest request);
        /// <summary>
        /// Obsolete makes each call site compile with a warning naming the replacement, but
        /// implementers must still provide the member.
        /// </summary>
        [Obsolete("Please use BeneficiaryScaSignStart")]
        Task<BeneficiarySignStartResponse> BeneficiarySignStart(BeneficiarySignStartRequest request);
        [Obsolete("Please use BeneficiaryScaSignFinish")]
        Task<BeneficiarySignFinishResponse> BeneficiarySignFinish(BeneficiarySignFinishRequest request);
        /// <summary>
        /// Sca signing is declared as Start, Finish and GetConfig calls, each with its own request
        /// and response type.
        /// </summary>
        Task<BeneficiaryScaSignStartResponse> BeneficiaryScaSignStart(BeneficiaryScaSignStartRequest request);
        Task<BeneficiaryScaSignFinishResponse> BeneficiaryScaSignFinish(BeneficiaryScaSignFinishRequest request);
        Task<BeneficiaryScaSignGetConfigResponse> BeneficiaryScaSignGetConfig(BeneficiaryScaSignGetConfigRequest request);
        Task<VerifyBeneficiaryResponse> VerifyBeneficiary(VerifyBeneficiaryRequest request);
    }
}
