/*
 * Water and sewerage supplier details, with a result text, a contact number, a website and an
 * email.
 */
namespace CYVETO.Api.PublicInterface.Models
{
    public class Supplier
    {
        public string Result { get; set; }

        public string WaterService { get; set; }

        public string SewageService { get; set; }

        public string ContactNumber { get; set; }

        public string Website { get; set; }

        public string EmailAddress { get; set; }
    }
}
