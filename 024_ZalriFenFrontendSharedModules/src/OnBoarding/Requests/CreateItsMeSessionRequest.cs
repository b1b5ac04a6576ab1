using QuaroNo.Request;

namespace ZalriFen.Frontend.Shared.Modules.OnBoarding.Requests
{
    public class CreateItsMeSessionRequest : RequestBase
    {
        /// <summary>
        /// Indicates if the client mobile app supports direct deep linking <br/>
        /// True: direct deep linking is supported <br/>
        /// False: direct deep linking is not supported <br/> <br/>
        /// With direct deep linking the user is sent back directly from the ItsMe mobile app to the SELVEZO mobile app<br/>
        /// Without direct deep linking the user is sent back from the ItsMe mobile app to a webpage which triggers the SELVEZO mobile app via deep linking
        /// which will force SELVEZO to continue enrolling after onboarding.
        /// </summary>
        public bool IsDirectDeepLinkSupported { get; set; }
    }
}
