/*
 * Base reset-password request carrying a customer reference, an email and a company. The stage
 * property has no setter and takes its value from the concrete subclass; on this base type it
 * stays at the enum default.
 */
using System.ComponentModel.DataAnnotations;
using CYVETO.Api.PublicInterface.CustomDataAnnotations;
using CYVETO.Api.PublicInterface.Models.Enums;

namespace CYVETO.Api.PublicInterface.Models
{
    public class ResetPasswordLinkRequest
    {
        /// <summary>
        /// Because the property is get-only and virtual, callers cannot set the stage, and
        /// subclasses override it with a fixed value.
        /// </summary>
        [Required]
        public virtual ResetPasswordStage ResetPasswordStage { get; }

        [CustomerReference(false)]
        public string CustomerReference { get; set; }

        public string EmailAddress { get; set; }

        /// <summary>
        /// Defaults to VelviRia when omitted.
        /// </summary>
        public Company Company { get; set; } = Company.VelviRia;
    }
}
