/*
 * Final reset-password step. It adds a required token, name, postcode and new password to the base
 * fields and fixes the stage.
 */
using System.ComponentModel.DataAnnotations;
using CYVETO.Api.PublicInterface.Models.Enums;
using CYVETO.Api.PublicInterface.Extensions;

namespace CYVETO.Api.PublicInterface.Models
{
    public class ResetPasswordRequest : ResetPasswordLinkRequest
    {
        [Required]
        public string Token { get; set; }

        [Required]
        public string Name { get; set; }

        [Required]
        public string Postcode { get; set; }

        [Required]
        public string Password { get; set; }

        /// <summary>
        /// Overriding the base stage means every instance of this type reports ResetPassword.
        /// </summary>
        [Required]
        public override ResetPasswordStage ResetPasswordStage { get; } = ResetPasswordStage.ResetPassword;
    }
}
