/*
 * Carries a password change: the existing password and the new one entered twice. All three are
 * marked Required.
 */
using System.ComponentModel.DataAnnotations;

namespace CYVETO.Api.PublicInterface.Models
{
    public class ChangePasswordRequest
    {
        [Required]
        public string ExistingPassword { get; set; }
        [Required]
        public string NewPassword { get; set; }
        [Required]
        public string ConfirmNewPassword { get; set; }
    }
}
