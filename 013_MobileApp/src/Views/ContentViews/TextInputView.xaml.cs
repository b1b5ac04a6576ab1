/*
 * Wraps a text editor in a view that relays its completion and height changes as its own events,
 * and switches to compact styles when bound to a small-display question view model. Height changes
 * reach listeners only when they exceed two units or are forced.
 */
using System;

using MobileApp.ViewModels.ReportQuestions;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MobileApp.Views.ContentViews
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TextInputView : ContentView
    {
        #region Backing Feilds
        private bool _minimisedStyles = false;
        private double _lastHeight = 0;
        #endregion

        #region Events
        public event EventHandler EditorCompleted;
        private void HandleEditor_SizeChangeForced(object sender , EventArgs e)
        {
            HandleSizeChange(true);
        }

        private void HandleSizeChange(bool forceChange = false)
        {
            // Only a difference above two raises the event: a last height of 40 and a new height
            // of 43 raises it, while 40 to 41.5 is only recorded.
            if (Math.Abs(Editor.Height - _lastHeight) > 2 | forceChange)
            {
                _lastHeight = Editor.Height;
                EditorSizeChanged?.Invoke(this);
            }
            else
            {
                _lastHeight = Editor.Height;
            }
        }

        public event TextInputSizeChangedEventHandler EditorSizeChanged;
        private void HandleNumericEditor_Completed(object sender , EventArgs e)
        {
            EditorCompleted?.Invoke(sender , e);
        }
        #endregion

        public TextInputView()
        {
            InitializeComponent();
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();

            // The swap runs once per view and is never undone, so a later binding context without
            // the small mode keeps the compact styles.
            if (BindingContext != null && BindingContext is ReportQuestionViewModel && (BindingContext as ReportQuestionViewModel).DisplayModeSmall && !_minimisedStyles)
            {
                Resources[ "QuestionTextLabel" ] = Resources[ "QuestionTextLabelMin" ];
                Resources[ "TextInputEntry" ] = Resources[ "TextInputEntryMin" ];
                Resources[ "InputElementBackStack" ] = Resources[ "InputElementBackStackMin" ];
                _minimisedStyles = true;
            }
        }
    }
}
