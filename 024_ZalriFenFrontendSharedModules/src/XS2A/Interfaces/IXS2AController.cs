using System.Threading.Tasks;
using QuaroNo;
using ZalriFen.Frontend.Shared.Modules.XS2A.Requests;
using ZalriFen.Frontend.Shared.Modules.XS2A.Responses;

namespace ZalriFen.Frontend.Shared.Modules.XS2A.Interfaces
{
    //------------------------------------------------------------------------
    // INTERFACE IXS2AController
    //------------------------------------------------------------------------
    public interface IXS2AController : IController
    {
        /// <summary>
        /// GetConsentInfoResponse
        /// </summary>
        Task<GetConsentInfoResponse> GetConsentInfo(GetConsentInfoRequest request);
        /// <summary>
        /// GetAisInfoResponse
        /// </summary>
        Task<GetAisInfoResponse> GetAisInfo(GetAisInfoRequest request);
        /// <summary>
        /// GetPisInfoResponse
        /// </summary>
        Task<GetPisInfoResponse> GetPisInfo(GetPisInfoRequest request);
        /// <summary>
        /// AisSignStartResponse
        /// </summary>
        Task<AisSignStartResponse> AisSignStart(AisSignStartRequest request);
        /// <summary>
        /// AisSignFinishResponse
        /// </summary>
        Task<AisSignFinishResponse> AisSignFinish(AisSignFinishRequest request);
        /// <summary>
        /// PisSignStartResponse
        /// </summary>
        Task<PisSignStartResponse> PisSignStart(PisSignStartRequest request);
        /// <summary>
        /// PisSignFinishResponse
        /// </summary>
        Task<PisSignFinishResponse> PisSignFinish(PisSignFinishRequest request);
        /// <summary>
        /// CancelAuthenticationResponse
        /// </summary>
        Task<CancelAuthenticationResponse> CancelAuthentication(CancelAuthenticationRequest request);
    }
}
