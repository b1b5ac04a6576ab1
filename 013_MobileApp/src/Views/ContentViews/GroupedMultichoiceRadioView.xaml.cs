/*
 * Sets the grid spacing of a radio question view each time its binding context changes, giving the
 * last question in a group extra space below it.
 */
using MobileApp.Styles;
using MobileApp.ViewModels.ReportQuestions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MobileApp.Views.ContentViews
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class GroupedMultichoiceRadioView : ContentView
    {
        public GroupedMultichoiceRadioView()
        {
            InitializeComponent();
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            // A context that is not a ReportQuestionViewModel becomes null here and gets the
            // default spacing.
            var vm = BindingContext as ReportQuestionViewModel;

            if (vm != null && vm.IsGrouped && vm.IsLastInGroup)
            {
                MainGrid.Margin = new Thickness(0, 0, 0, 1);
                // Left 20, top 10, right 20, bottom 30.
                MainGrid.Padding = new Thickness(20, 10, 20 ,30);
            }
            else
            {
                // Both values are reset so a context that is not last in a group keeps none of the
                // earlier extra spacing.
                MainGrid.Margin = new Thickness(0);
                MainGrid.Padding = new Thickness(20, 10);
            }
        }
    }
}
