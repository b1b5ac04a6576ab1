/*
 * Tells a client whether chat is enabled and which endpoint to use.
 */
namespace CYVETO.Api.PublicInterface.Models
{
    public class ChatResponse
    {
        public bool Enabled { get; set; }
        public string Endpoint { get; set; }
    }
}
