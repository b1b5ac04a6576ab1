/*
 * Attached properties store a tooltip's settings on any bindable object, with defaults of empty
 * text, default colours and Bottom. Only HasTooltip has a change callback; the others just hold
 * values that are read back through their Get methods. Turning HasTooltip on adds one
 * ControlTooltipEffect to the view, and turning it off removes every such effect.
 */
using System.Linq;
using Xamarin.Forms;

namespace MobileApp.Effects
{
    /// <summary>
    /// The tooltip of a view (text, colours, side), set as attached properties; HasTooltip adds the
    /// platform tooltip effect (ControlTooltipEffect) to the view or takes it away.
    /// </summary>
    public static class TooltipEffect
    {
        /// <summary>
        /// Default false, and the callback fires only when the stored value actually changes, so
        /// setting true twice adds the effect once.
        /// </summary>
        public static readonly BindableProperty HasTooltipProperty =
            BindableProperty.CreateAttached("HasTooltip", typeof(bool), typeof(TooltipEffect), false, propertyChanged: OnHasTooltipChanged);
        public static readonly BindableProperty TextColorProperty =
            BindableProperty.CreateAttached("TextColor", typeof(Color), typeof(TooltipEffect), Color.Default);
        public static readonly BindableProperty BackgroundColorProperty =
            BindableProperty.CreateAttached("BackgroundColor", typeof(Color), typeof(TooltipEffect), Color.Default);
        public static readonly BindableProperty TextProperty =
            BindableProperty.CreateAttached("Text", typeof(string), typeof(TooltipEffect), string.Empty);
        public static readonly BindableProperty PositionProperty =
            BindableProperty.CreateAttached("Position", typeof(TooltipPosition), typeof(TooltipEffect), TooltipPosition.Bottom);

        public static bool GetHasTooltip(BindableObject view) => (bool)view.GetValue(HasTooltipProperty);
        public static void SetHasTooltip(BindableObject view, bool value) => view.SetValue(HasTooltipProperty, value);
        public static Color GetTextColor(BindableObject view) => (Color)view.GetValue(TextColorProperty);
        public static void SetTextColor(BindableObject view, Color value) => view.SetValue(TextColorProperty, value);
        public static Color GetBackgroundColor(BindableObject view) => (Color)view.GetValue(BackgroundColorProperty);
        public static void SetBackgroundColor(BindableObject view, Color value) => view.SetValue(BackgroundColorProperty, value);
        public static string GetText(BindableObject view) => (string)view.GetValue(TextProperty);
        public static void SetText(BindableObject view, string value) => view.SetValue(TextProperty, value);
        public static TooltipPosition GetPosition(BindableObject view) => (TooltipPosition)view.GetValue(PositionProperty);
        public static void SetPosition(BindableObject view, TooltipPosition value) => view.SetValue(PositionProperty, value);

        static void OnHasTooltipChanged(BindableObject bindable, object oldValue, object newValue)
        {
            // On a bindable object that is not a View the value is still stored, but no effect is
            // added or removed.
            if (!(bindable is View view))
                return;
            // On false, ToList snapshots the matches first, since removing from Effects while
            // enumerating it would throw; every ControlTooltipEffect instance is removed,
            // including ones added elsewhere.
            if ((bool)newValue)
                view.Effects.Add(new Views.ControlTooltipEffect());
            else
                foreach (var effect in view.Effects.OfType<Views.ControlTooltipEffect>().ToList())
                    view.Effects.Remove(effect);
        }
    }
}
