// Stand-in for the XamEffects package: the touch colour and the tap command attached to a view.
using System.Linq;
using System.Windows.Input;
using Xamarin.Forms;

namespace XamEffects
{
    /// <summary>
    /// The colour a view takes while pressed (kept as the attached value; here nothing is pressed).
    /// </summary>
    public static class TouchEffect
    {
        public static readonly BindableProperty ColorProperty =
            BindableProperty.CreateAttached("Color", typeof(Color), typeof(TouchEffect), Color.Default);
    }

    /// <summary>
    /// The command run when the view is tapped: setting it gives the view a tap gesture that runs it.
    /// </summary>
    public static class Commands
    {
        public static readonly BindableProperty TapProperty =
            BindableProperty.CreateAttached("Tap", typeof(ICommand), typeof(Commands), null, propertyChanged: OnTapChanged);

        public static ICommand GetTap(BindableObject view) => (ICommand)view.GetValue(TapProperty);

        public static void SetTap(this BindableObject view, ICommand value) => view.SetValue(TapProperty, value);

        private static void OnTapChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (!(bindable is View view))
            {
                return;
            }

            var tap = view.GestureRecognizers.OfType<TapGestureRecognizer>().FirstOrDefault(g => g.ClassId == nameof(Commands));
            if (tap == null)
            {
                tap = new TapGestureRecognizer { ClassId = nameof(Commands) };
                tap.Tapped += (s, e) =>
                {
                    var command = GetTap(view);
                    if (command != null && command.CanExecute(null))
                    {
                        command.Execute(null);
                    }
                };
                view.GestureRecognizers.Add(tap);
            }
        }
    }
}
