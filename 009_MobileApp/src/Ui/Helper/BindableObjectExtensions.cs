/*
 * Typed wrapper over BindableObject.GetValue: a null target throws ArgumentNullException,
 * otherwise the stored value is cast to T.
 */
using Xamarin.Forms;

namespace MobileApp.Ui.Helper
{
    public static class BindableObjectExtensions
    {
        public static T GetValue<T>(this BindableObject bindableObject, BindableProperty property)
        {
            if (bindableObject == null)
            {
                throw new System.ArgumentNullException(nameof(bindableObject));
            }
            return (T)bindableObject.GetValue(property);
        }
    }
}
