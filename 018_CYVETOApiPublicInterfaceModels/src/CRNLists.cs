/*
 * Wraps a single string value in the lower-case property custRef.
 */
namespace CYVETO.Api.PublicInterface.Models
{
    public class CRNLists
    {
        public string custRef { get; set; }
    }
}
