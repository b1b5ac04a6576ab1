/*
 * Colours an editor's text red when it does not parse as a double, e.g. "abc", and default
 * otherwise, e.g. "12.5".
 */
using Xamarin.Forms;

namespace MobileApp.Triggers
{
    public class NumericValidationTriggerAction : TriggerAction<Editor>
    {
        protected override void Invoke(Editor sender)
        {
            bool isValid = double.TryParse(sender.Text, out double result);
            sender.TextColor = (isValid) ? Color.Default : Color.Red;
        }
    }
}
