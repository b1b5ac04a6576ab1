using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using Xamarin.Forms;

namespace MobileApp.Helpers
{
    public static class ValidationHelper
    {
        /// <summary>
        /// Checks the model's data annotations. Each property's first error goes to the page's label
        /// named "{model type}_{property}Error" (e.g. LoginModel_UserLoginError), which is shown;
        /// the labels of valid properties are hidden.
        /// </summary>
        public static bool IsFormValid(object model, Page page)
        {
            var errors = new List<ValidationResult>();
            var isValid = Validator.TryValidateObject(model, new ValidationContext(model), errors, true);
            foreach (var property in model.GetType().GetProperties())
            {
                var label = page.FindByName<Label>(model.GetType().Name + "_" + property.Name + "Error");
                if (label == null)
                    continue;
                var error = errors.FirstOrDefault(e => e.MemberNames.Contains(property.Name));
                label.Text = error?.ErrorMessage;
                label.IsVisible = error != null;
            }
            return isValid;
        }
    }
}
