/*
 * Token-check step of password reset. It adds a required token and uses an override to fix the
 * stage to ValidateToken.
 */
using System.ComponentModel.DataAnnotations;
using CYVETO.Api.PublicInterface.Models.Enums;

namespace CYVETO.Api.PublicInterface.Models
{
    public class ResetPasswordValidateTokenRequest : ResetPasswordLinkRequest
    {
        [Required]
        public string Token { get; set; }

        [Required]
        public override ResetPasswordStage ResetPasswordStage { get; } = ResetPasswordStage.ValidateToken;
    }
}
