/*
 * Renders the shared Dropdown control as a native Android Spinner. OnElementChanged creates the
 * spinner hidden, fills it from ItemsSource and subscribes OnItemSelected.
 * OnElementPropertyChanged rebuilds the adapter or moves the selection when the matching bindable
 * property changes. OnItemSelected restyles the shown item, makes the spinner visible and writes
 * the chosen position back to the Dropdown, so selection flows both ways between element and
 * native control.
 */
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Util;
using Android.Views;
using Android.Widget;
using MobileApp;
using MobileApp.Droid;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer(typeof(Dropdown), typeof(DropdownRenderer))]
namespace MobileApp.Droid
{
    public class DropdownRenderer : ViewRenderer<Dropdown, Spinner>
    {
        Spinner spinner;

        public DropdownRenderer(Context context) : base(context)
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Dropdown> e)
        {
            base.OnElementChanged(e);

            // The spinner is created once per renderer and starts invisible; it becomes visible
            // only after OnItemSelected has styled the displayed item.
            if (Control == null)
            {
                spinner = new Spinner(Context);
                spinner.Visibility = Android.Views.ViewStates.Invisible;

                SetNativeControl(spinner);
            }

            // Unsubscribing from the old element before subscribing for the new one keeps a reused
            // renderer from handling each selection twice.
            if (e.OldElement != null)
            {
                Control.ItemSelected -= OnItemSelected;
            }

            if (e.NewElement != null)
            {
                Dropdown dropdown = e.NewElement;
                ArrayAdapter adapter = new ArrayAdapter(Context,
                                 Android.Resource.Layout.SimpleListItem1,
                                 dropdown.ItemsSource);
                Control.Adapter = adapter;

                // -1 means nothing is selected; the spinner then keeps its default first position.
                if (dropdown.SelectedIndex != -1)
                {
                    Control.SetSelection(dropdown.SelectedIndex);
                }

                Control.ItemSelected += OnItemSelected;
            }
        }

        protected override void OnElementPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            Dropdown dropdown = Element;

            // A new ItemsSource replaces the whole adapter, built here with the SimpleSpinnerItem
            // layout rather than SimpleListItem1.
            if (e.PropertyName == Dropdown.ItemsSourceProperty.PropertyName)
            {
                ArrayAdapter adapter = new ArrayAdapter(Context,
                                 Android.Resource.Layout.SimpleSpinnerItem,
                                 dropdown.ItemsSource);
                Control.Adapter = adapter;
            }

            if (e.PropertyName == Dropdown.SelectedIndexProperty.PropertyName)
            {
                Control.SetSelection(dropdown.SelectedIndex);
            }

            base.OnElementPropertyChanged(sender, e);
        }

        private void OnItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            // Child 0 is the view the closed spinner shows for the selected item; every selection
            // restyles it with white text, and the spinner background is tinted white.
            var spinner = (Spinner)sender;
            ((TextView)spinner.GetChildAt(0)).SetTextColor(Android.Graphics.Color.White);
            

            spinner.Background.SetTint(Android.Graphics.Color.White);

            // Dividing by fontScale mostly cancels the user's text scaling: at 1.0 the size is 20
            // sp, at 1.5 it is 14 sp, which renders like 21 at normal scale, that is 18 plus 2
            // times the scale.
            float fontScale = Resources.Configuration.FontScale;
            ((TextView)spinner.GetChildAt(0)).SetTextSize(ComplexUnitType.Sp, (18 / fontScale) + 2);
            ((TextView)spinner.GetChildAt(0)).SetMaxLines(1);
            ((TextView)spinner.GetChildAt(0)).MovementMethod = null;
            ((TextView)spinner.GetChildAt(0)).Ellipsize = Android.Text.TextUtils.TruncateAt.End;
            ((TextView)spinner.GetChildAt(0)).Gravity = Android.Views.GravityFlags.Bottom | Android.Views.GravityFlags.Left;
            ((TextView)spinner.GetChildAt(0)).SetPadding(0, 0, 0, 0);
            spinner.Visibility = Android.Views.ViewStates.Visible;

            // Setting SelectedIndex raises the property change handled above, which calls
            // SetSelection with the same position. The element's own OnItemSelected then gets the
            // new position.
            Dropdown formsDropdown = Element;
            if (formsDropdown != null)
            {
                formsDropdown.SelectedIndex = e.Position;
                formsDropdown.OnItemSelected(e.Position);
            }
        }
    }
}
