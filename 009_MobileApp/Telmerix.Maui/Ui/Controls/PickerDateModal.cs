/*
 * Builds a date dialog as a view. BuildView creates the DatePicker and the clear, cancel and OK
 * buttons. The owner listens to CancelClicked and OkClicked and then reads CurrentDate. BuildView
 * must run before DefineCurrentDate, which writes into the picker BuildView creates. Because a
 * DatePicker always holds some date, the cleared flag records the choice of no date.
 */
using MobileApp.Common.ApiContainer;

namespace MobileApp.Ui.Controls
{
    /// <summary>
    /// The date dialog of DatePickerCommonControl (where the platform has no dialog of its own): a date picker
    /// with clear, cancel and OK buttons in the page's button style, as the Xamarin.Forms generation's
    /// PickerDateModal (its calendar a date picker here).
    /// </summary>
    public class PickerDateModal
    {
        private readonly DesignStylePage designStylePage;
        private readonly bool autoCloseAfterSelection;
        private readonly bool canClear;
        private DatePicker datePicker;
        /// <summary>
        /// True while the user's choice is no date. CurrentDate then reports null even though the
        /// picker still shows a date.
        /// </summary>
        private bool cleared;

        public PickerDateModal(DesignStylePage designStylePage, bool autoCloseAfterSelection, bool canClear)
        {
            this.designStylePage = designStylePage;
            this.autoCloseAfterSelection = autoCloseAfterSelection;
            this.canClear = canClear;
        }

        public event EventHandler CancelClicked;

        public event EventHandler OkClicked;

        /// <summary>
        /// The date picked; null once cleared.
        /// </summary>
        public DateTime? CurrentDate => cleared ? null : datePicker?.Date;

        public void DefineCurrentDate(DateTime? date)
        {
            // A null date shows today in the picker but marks the choice as cleared, so
            // CurrentDate stays null until the user picks a date.
            cleared = date == null;
            datePicker.Date = date ?? DateTime.Now.Date;
        }

        public View BuildView()
        {
            datePicker = new DatePicker { Format = "D" };
            // Picking a date undoes a clear. With auto-close, the pick itself confirms the dialog
            // through OkClicked.
            datePicker.DateSelected += (sender, e) =>
            {
                cleared = false;
                if (autoCloseAfterSelection)
                {
                    OkClicked?.Invoke(this, EventArgs.Empty);
                }
            };
            var buttons = new HorizontalStackLayout { Spacing = 10 };
            if (canClear)
            {
                buttons.Children.Add(Button(GlobalResources.DateDialogClear, () =>
                {
                    // Clear is reported as OkClicked with cleared set, so the owner reads a null
                    // CurrentDate through the same path as a confirmed date.
                    cleared = true;
                    OkClicked?.Invoke(this, EventArgs.Empty);
                }));
            }

            buttons.Children.Add(Button(GlobalResources.Cancel, () => CancelClicked?.Invoke(this, EventArgs.Empty)));
            // With auto-close the selection already confirms, so no OK button is added.
            if (!autoCloseAfterSelection)
            {
                buttons.Children.Add(Button(GlobalResources.Ok, () => OkClicked?.Invoke(this, EventArgs.Empty)));
            }

            return new VerticalStackLayout { BackgroundColor = Colors.White, Padding = 10, Children = { datePicker, buttons } };
        }

        private Button Button(string text, Action clicked)
        {
            var button = new ButtonDefault(designStylePage) { Text = text };
            button.Clicked += (sender, e) =>
            {
                // The action runs only when DoubleTapChecker.CheckDoubleTap returns true.
                if (DoubleTapChecker.CheckDoubleTap())
                {
                    clicked();
                }
            };
            return button;
        }
    }
}
