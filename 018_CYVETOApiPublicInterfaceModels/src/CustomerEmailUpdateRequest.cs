/*
 * Requests an email change for an account. Account id, new email, MyAccountUrl and company name
 * are marked Required; the old email is optional.
 */
using System.ComponentModel.DataAnnotations;
namespace CYVETO.Api.PublicInterface.Models
{
    public class CustomerEmailUpdateRequest
    {
        [Required]
        public string AccountId { get; set; }
        public string OldEmail { get; set; }
        [Required]
        public string NewEmail { get; set; }
        [Required]
        public string MyAccountUrl { get; set; }
        [Required]
        public string CompanyName { get; set; }
    }
}
