using QuaroNo.Response;

namespace ZalriFen.Frontend.Shared.Modules.Investments.Response
{
    /// <summary>
    /// Returns both a store link and a deep link, so the app can fall back to the store when the
    /// deep link is null.
    /// </summary>
    public class GetDeepLinkBeleggenAtSelvezoResponse : ResponseBase<GeneralResultCode>
    {
        public string StoreLinkBeleggenAtSelvezo { get; set; }
        /// <summary>
        /// If the Investment number or even the BankAccount number are wrong, a null-DeepLink will be returned
        /// </summary>
        public string DeepLinkBeleggenAtSelvezo { get; set; }
        public MessageModel Message { get; set; }
    }
}
