using System;
using System.Collections.Generic;
using System.Linq;
using MobileApp.ViewModels.Base;
using MobileApp.ViewModels.ReportQuestions;
using Xamarin.Forms;

namespace MobileApp.ViewModels
{
    /// <summary>
    /// Full-screen list picker for a picklist question, with the question's options grouped by
    /// group name.
    /// </summary>
    public class FullscreenPickerViewModel : AppViewModelBase
    {
        private Command _selectBreachCommand;

        public event EventHandler DismissPickerRequested;

        /// <summary>
        /// Initializes a new instance of the <see cref="FullscreenPickerViewModel" /> class.
        /// </summary>
        public FullscreenPickerViewModel(ReportQuestionViewModel questionVM)
        {
            QuestionVM = questionVM;

            // create a view model for each element option group
            var groups = QuestionVM.Question.Options.GroupBy(o => o.GroupName);
            // Groups keep the order in which each group name first appears among the options, and
            // options keep their order within a group.
            ElementGroups = groups.Select(group =>
            {
                var viewModel = new ElementOptionsGroupViewModel { GroupName = group.Key };
                viewModel.AddRange(group.Select(o => new ElementOptionViewModel(o)).ToList());
                return viewModel;
            }).ToList();

            // set the selected option
            SetSelected();
        }

        /// <summary>
        /// Gets the question
        /// </summary>
        public ReportQuestionViewModel QuestionVM { get; private set; }

        /// <summary>
        /// The element option view model groups
        /// </summary>
        public List<ElementOptionsGroupViewModel> ElementGroups { get; private set; }

        /// <summary>
        /// Current list view picker's selected item id
        /// </summary>
        public int SelectedItemId => QuestionVM?.Answer?.Answer?.OptionId ?? -1;

        /// <summary>
        /// Gets the select breach command, for selecting option from list
        /// </summary>
        public Command SelectBreachCommand
        {
            get
            {
                // Created once on first access, so bindings always see the same command instance.
                return _selectBreachCommand ?? (_selectBreachCommand = new Command<ElementOptionViewModel>(option =>
                    {
                        SelectElementOption(option);
                    }));
            }
        }

        // Finalises the selection of an element option by setting the answer
        private void SelectElementOption(ElementOptionViewModel model)
        {
            // ignore if no option or unknown option
            if (model?.Option == null)
            {
                return;
            }

            // update value
            QuestionVM?.Answer?.SetSelectedOption(model.Option);
            // Raised before SetSelected so that anything bound to SelectedItemId reads the new
            // option id.
            RaisePropertyChanged(() => SelectedItemId);

            // update ui
            SetSelected();

            // causing the popup to close
            DismissPickerRequested?.Invoke(this, new EventArgs());
        }

        // sets the selected option in all of the view models
        private void SetSelected()
        {
            // A value of -1 means there is no answer or no selected option, and then no row is
            // marked as selected.
            var selectedOption = SelectedItemId;

            foreach (var group in ElementGroups)
            {
                foreach (var option in group)
                {
                    option.Selected = selectedOption != -1 && (option.Option.OptionId == selectedOption);
                }
            }
        }
    }
}
