/*
 * Carries one string of additional context information for a one-time password reply.
 */
namespace CYVETO.Api.PublicInterface.Models
{
    public class OneTimePasswordResponse
    {
        public string AdditionalContextInfo { get; set; }
    }
}
