/*
 * Shows a fixed page saying the device must have a passcode set, followed by four numbered setup
 * steps. It has no inputs or actions. The back button is swallowed, so the page stays until other
 * code replaces it.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MobileApp.Views
{
    public class vwPasscode : ContentPage
    {
        public vwPasscode()
        {    
            // The stack is centred both ways, so the whole block of lines sits in the middle of
            // the screen.
            StackLayout layout = new StackLayout();
            layout.HorizontalOptions = LayoutOptions.CenterAndExpand;
            layout.VerticalOptions = LayoutOptions.CenterAndExpand;
            layout.Spacing = 10;

            // The first child is an FALabel holding a single character, drawn above the heading.
            layout.Children.Add(new FALabel
            {
                Text = "\uF023",
                FontSize = 22,
                HorizontalTextAlignment = TextAlignment.Center
            });
            layout.Children.Add(new TxtHeading
            {
                Text = "Passcode Lock Required",
                HorizontalTextAlignment = TextAlignment.Center,
                FontSize=20
            });
            // The 50-unit bottom margin leaves a gap between the explanation and the list of steps
            // below it.
            layout.Children.Add(new Label()
            {
                Text = "This app requires that a passcode be set on device.",
                Margin = new Thickness(0,0,0,50),
                HorizontalTextAlignment=TextAlignment.Center
            });
            // Each step is its own centred label, so adding a step means adding another label in
            // this order.
            layout.Children.Add(new Label()
            {
                Text = "Steps for Setting a passcode:",
                HorizontalTextAlignment=TextAlignment.Center
            });
            layout.Children.Add(new Label()
            {
                Text = "1. Go to your system settings",
                HorizontalTextAlignment=TextAlignment.Center
            });
            layout.Children.Add(new Label()
            {
                Text = "2. Select passcode option",
                HorizontalTextAlignment=TextAlignment.Center
            });
            layout.Children.Add(new Label()
            {
                Text = "3. Turn passcode on",
                HorizontalTextAlignment=TextAlignment.Center
            });
            layout.Children.Add(new Label()
            {
                Text = "4. Enter passcode of your choice",
                HorizontalTextAlignment=TextAlignment.Center
            });
            Content = layout;
        }

        /// <summary>
        /// Returning true consumes the hardware back button, so this page cannot be dismissed that
        /// way.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            return true;
        }
    }
}
