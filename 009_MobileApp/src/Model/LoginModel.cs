/*
 * Declares login-form validation with DataAnnotations: both fields are required, the login is
 * capped at 15 characters, and each error text is looked up in AppResource by resource name.
 */
using MobileApp.Resources;
using System.ComponentModel.DataAnnotations;

namespace MobileApp.Model
{
    public class LoginModel
    {
        [Required(ErrorMessageResourceName = nameof(AppResource.Required), ErrorMessageResourceType = typeof(AppResource))]
        [MaxLength(15, ErrorMessageResourceName = nameof(AppResource.MaxLenghtError15), ErrorMessageResourceType = typeof(AppResource))]
        public string UserLogin { get; set; }

        [Required(ErrorMessageResourceName = nameof(AppResource.Required), ErrorMessageResourceType = typeof(AppResource))]
        public string Password { get; set; }
    }
}
