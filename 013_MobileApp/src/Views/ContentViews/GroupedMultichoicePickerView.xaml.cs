/*
 * Sets the main grid's spacing each time the binding context changes, giving the last question of
 * a group a one-unit bottom margin and extra bottom padding.
 */
using MobileApp.ViewModels.ReportQuestions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MobileApp.Views.ContentViews
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class GroupedMultichoicePickerView : ContentView
    {
        public GroupedMultichoicePickerView()
        {
            InitializeComponent();
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            // A context that is not a ReportQuestionViewModel becomes null here and gets the
            // default spacing.
            var bindingContext = BindingContext as ReportQuestionViewModel;

            if (bindingContext != null && bindingContext.IsGrouped && bindingContext.IsLastInGroup)
            {
                MainGrid.Margin = new Thickness(0, 0, 0, 1);
                MainGrid.Padding = new Thickness(20, 10, 20, 30);
            }
            else
            {
                // Both values are reset explicitly so that spacing set for an earlier context does
                // not remain.
                MainGrid.Margin = new Thickness(0, 0, 0, 0);
                MainGrid.Padding = new Thickness(20, 10, 20, 10);
            }
        }
    }
}
