/*
 * Settings a mobile client gets before sign-in: terms, privacy, image and sign-up URLs, plus a
 * user mode string.
 */
namespace ValtaTra.Engage.Models.Mobile
{
    public class UnauthenticatedConfiguration
    {
        public string TermsUrl { get; set; }
        public string PrivacyUrl { get; set; }
        public string WebImagesUrl { get; set; }
        public string SignUpUrl { get; set; }
        public string UserMode { get; set; }
    }
}
