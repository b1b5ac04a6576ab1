/*
 * Shows one match report for editing or viewing through a MatchReportViewModel from
 * ViewModelBinder, which may hand back an instance used before, so each constructor overwrites the
 * match and report identifiers before CommonInit runs. CommonInit hides the Save toolbar item and
 * loads the report on the first Appearing. Vm_PropertyChanged then shows Save only while
 * IsEditableReport is true. OnAppearing and OnDisappearing attach and detach the view model's
 * handlers, so resize and scroll requests reach QuestionsList and ModalInputScrollView only while
 * the page is visible.
 */
using System;
using System.ComponentModel;
using System.Linq.Expressions;
using MobileApp.Helpers;
using MobileApp.Models;
using MobileApp.ViewModels;
using MobileApp.ViewModels.ReportQuestions;
using MobileApp.Views.ContentViews;
using NV.Xamarin.Forms.Controls;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MobileApp.Views
{
    public partial class MatchReportPage : ContentPage
    {
        private EventHandler _appearingEventHandler;
	    public MatchReportPage(Guid matchId)
        {
            var vm = ViewModelBinder.BindViewModel<MatchReportViewModel>(this);
            // Read before MatchId is overwritten, so CommonInit can tell when a match is reopened:
            // opening the same id twice makes oldMatchId equal matchId, and the header is bound at
            // once to the view model's Match.
            var oldMatchId = vm?.MatchId;
            vm.MatchId = matchId;
            // The match's report, not the one a ReportLoadRequest chose earlier on this shared view model.
            vm.ReportTypeId = null;
            vm.ReportUniqueId = null;
            // Subscribed here and again in OnAppearing; because OnAppearing removes the handler
            // before adding it, the page still ends with one subscription.
            vm.CellResizingEventHandler += Vm_CellResizingEventHandler;

            InitializeComponent();
            CommonInit(vm, matchId, oldMatchId);
        }

        public MatchReportPage(ReportLoadRequest load)
        {
            var vm = ViewModelBinder.BindViewModel<MatchReportViewModel>(this);
            vm.MatchId = load.MatchId;
            vm.ReportTypeId = load.ReportTypeId;
            vm.ReportUniqueId = load.ReportUniqueId;
            vm.CellResizingEventHandler += Vm_CellResizingEventHandler;
            
            InitializeComponent();
            // Passing null as the old id means the header is never pre-bound on this path.
            CommonInit(vm, load.MatchId, null);
        }

        private void CommonInit(MatchReportViewModel vm, Guid matchId, Guid? oldMatchId)
        {
            // Save starts hidden and returns only when IsEditableReport is reported as changed to
            // true.
            if (ToolbarItems.Contains(SaveToolbarItem))
                ToolbarItems.Remove(SaveToolbarItem);

            if (oldMatchId != null && oldMatchId == matchId)
                MatchHeaderView.BindingContext = vm.Match;

            // Captured by the closure, so the flag belongs to this page instance.
            var appeared = false;
            // Runs on every appearance, not only the first: the short delay lets layout settle
            // before all cells are re-measured. The report itself loads on the first appearance
            // only, so returning from a picker or web page keeps the answers being edited.
            _appearingEventHandler = async (sender, args) =>
            {
                //Sorry, see issue https://github.com/xamarin/Xamarin.Forms/issues/12202
                await System.Threading.Tasks.Task.Delay(50);
                QuestionsList.TriggerCellResize(null);
                if (appeared)
                {
                    return;
                }
                appeared = true;
                await vm.LoadDataAsync();
            };
            Appearing += _appearingEventHandler;
        }

        /// <summary>
        /// Removing each handler before adding it keeps one subscription per handler however often
        /// the page appears; removing a handler that is not attached does nothing.
        /// </summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();
            var vm = BindingContext as MatchReportViewModel;
            vm.PropertyChanged -= Vm_PropertyChanged;
            vm.PropertyChanged += Vm_PropertyChanged;
            vm.CellResizingEventHandler -= Vm_CellResizingEventHandler;
            vm.CellResizingEventHandler += Vm_CellResizingEventHandler;
            vm.ModalInputScrollToEndEventHandler -= Vm_ModalInputScrollToEndEventHandler;
            vm.ModalInputScrollToEndEventHandler += Vm_ModalInputScrollToEndEventHandler;
            
        }

        /// <summary>
        /// Detaching while hidden stops toolbar, resize and scroll updates until OnAppearing
        /// reattaches them.
        /// </summary>
        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            var vm = BindingContext as MatchReportViewModel;
            vm.PropertyChanged -= Vm_PropertyChanged;
            vm.CellResizingEventHandler -= Vm_CellResizingEventHandler;
            vm.ModalInputScrollToEndEventHandler -= Vm_ModalInputScrollToEndEventHandler;
        }

        private void Vm_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only IsEditableReport changes matter here; the Contains checks keep Save from being
            // added twice or removed when absent.
            if (e.PropertyName == nameof(MatchReportViewModel.IsEditableReport))
            {
                var vm = sender as MatchReportViewModel;
                if (vm != null)
                {
                    if (vm.IsEditableReport)
                    {
                        if (!ToolbarItems.Contains(SaveToolbarItem))
                            ToolbarItems.Add(SaveToolbarItem);
                    }
                    else
                    {
                        if (ToolbarItems.Contains(SaveToolbarItem))
                            ToolbarItems.Remove(SaveToolbarItem);
                    }
                }
            }
        }

        private void HandleEditor_SizeChanged(object sender)
        {
            QuestionsList?.TriggerCellResize(sender);
        }

        private void Vm_CellResizingEventHandler(object sender)
        {
            QuestionsList?.TriggerCellResize(sender);
        }

        private void Vm_ModalInputScrollToEndEventHandler(object sender)
        {
            if (ModalInputScrollView != null)
            {
                // Scrolls only when the content is taller than the viewport, and then to the last
                // possible offset: content 900 high in a 600-high view scrolls to y 300. The
                // scroll is not awaited.
                if (ModalInputScrollView.ContentSize.Height > ModalInputScrollView.Height)
                {
                    ModalInputScrollView.ScrollToAsync(0, ModalInputScrollView.ContentSize.Height - ModalInputScrollView.Height, true);
                }
            }
        }

        private void HandleNumericEditor_Completed(object sender, EventArgs e)
        {
            var computedEntry = sender as CustomEditor;
            var vm = computedEntry?.BindingContext as ReportQuestionViewModel;
            // Raising the change makes bindings on NumericAnswerText read the value again once
            // editing ends.
            vm?.RaisePropertyChanged(() => vm.NumericAnswerText);
        }

        private void HandleNumericEditorModal_Completed(object sender, EventArgs e)
        {
            // Runs the shared numeric completion first, then corrects the modal scroll offset.
            HandleNumericEditor_Completed(sender, e);
            FixModalScrollViewOffset();
        }

        private void HandleTextEditorModal_Completed(object sender, EventArgs e)
        {
            FixModalScrollViewOffset();
        }

        private void FixModalScrollViewOffset()
        {
            // The offset correction runs on iOS only; other platforms leave the scroll view
            // untouched.
            if (Device.RuntimePlatform == Device.iOS)
            {
                ModalInputScrollView.FixOffset(this);
            }
        }
    }
}
