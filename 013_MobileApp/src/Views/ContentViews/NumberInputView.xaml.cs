/*
 * A number-entry view that, once bound to a ReportQuestionViewModel in small display mode,
 * replaces three of its own style resources with their "Min" versions, and forwards entry
 * completion to EditorCompleted subscribers.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MobileApp.Views.ContentViews
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NumberInputView : ContentView
    {
        /// <summary>
        /// Set after the swap so it happens at most once; later binding-context changes neither
        /// repeat nor undo it.
        /// </summary>
        private bool _minimisedStyles = false;

        public event EventHandler EditorCompleted;

        public NumberInputView ()
        {
            InitializeComponent ();
        }
        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            if (BindingContext != null && BindingContext is MobileApp.ViewModels.ReportQuestions.ReportQuestionViewModel viewModel && viewModel.DisplayModeSmall && !_minimisedStyles)
            {
                this.Resources["QuestionTextLabel"] = this.Resources["QuestionTextLabelMin"];
                this.Resources["NumberInputEntry"] = this.Resources["NumberInputEntryMin"];
                this.Resources["InputElementBackStack"] = this.Resources["InputElementBackStackMin"];
                _minimisedStyles = true;
            }
        }

        void HandleNumericEditor_Completed(object sender, EventArgs e)
        {
            // Sender and arguments pass through unchanged, so subscribers receive the control that
            // raised Completed rather than this view.
            EditorCompleted?.Invoke(sender, e);
        }
    }
}
