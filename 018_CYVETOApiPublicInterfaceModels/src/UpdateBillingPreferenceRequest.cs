/*
 * Request to turn paperless billing on or off.
 */
namespace CYVETO.Api.PublicInterface.Models
{
    public class UpdateBillingPreferenceRequest
    {
        public bool Paperless { get; set; }
    }
}
