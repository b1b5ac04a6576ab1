using System.Collections;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;

namespace CYVETO.Api.PublicInterface.Models.BaseModels
{
    /// <summary>
    /// Validator checks only an object's own properties; this also checks every nested object
    /// (not strings or lists) that is set, reporting its failures as "Parent.Member".
    /// </summary>
    public abstract class ValidatableObjectBase : IValidatableObject
    {
        public virtual IEnumerable<ValidationResult> Validate(ValidationContext validationContext)
        {
            foreach (var property in GetType().GetProperties().Where(p => p.CanRead && p.GetIndexParameters().Length == 0))
            {
                var value = property.GetValue(this);
                if (value == null || value is string || value is IEnumerable || !property.PropertyType.IsClass)
                    continue;

                var results = new List<ValidationResult>();
                Validator.TryValidateObject(value, new ValidationContext(value, validationContext, null), results, true);

                foreach (var result in results)
                    yield return new ValidationResult(result.ErrorMessage, result.MemberNames.Select(m => property.Name + "." + m).DefaultIfEmpty(property.Name));
            }
        }
    }
}
