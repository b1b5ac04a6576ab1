/*
 * Backs the task form with its commands, its default display state, input checks and popup pickers
 * for dates, folder, responsable and recurrence. Each picker method follows one pattern: it
 * returns at once when IsBusy is set, sets it, builds Prism NavigationParameters with the current
 * value, subscribes a setter method to a selection event on the EventAggregator, navigates to a
 * popup, and clears IsBusy once navigation returns. The chosen value therefore comes back through
 * that event handler, not through the navigation result. Saving shares the same IsBusy gate, runs
 * validation, and then either updates or creates the task depending on _isEditView.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Application.MobileApp.Configurations;
using Application.MobileApp.DTOs;
using Application.MobileApp.Enums;
using Application.MobileApp.Events;
using Application.Platform.Colors;
using Application.Shared.Extensions;
using Domain.Entities;
using Domain.Enums;
using MobileApp.ViewModels;
using Prism.Commands;
using Prism.Navigation;
using Rg.Plugins.Popup.Extensions;
using Xamarin.Essentials;

namespace MobileApp.TaskViewModels {
    public partial class TaskFormViewModel : BaseTaskViewModel, INavigationAware, INavigatedAware
    {
        #region Commands

        /// <summary>
        /// Assigns every command the form binds to. Each async handler is wrapped in a lambda that
        /// awaits with ConfigureAwait(true), so the code after the await resumes on the captured
        /// context.
        /// </summary>
        private void InitializeCommands()
        {
            AddSubtaskAsyncCommand = new DelegateCommand(async () => await AddSubtaskAsync().ConfigureAwait(true));

            AddTaskCommentAsyncCommand = new DelegateCommand(async () => await CreateTaskCommentAsync().ConfigureAwait(true));

            CleanDeadlineCommand = new DelegateCommand(CleanDeadline);

            CleanRecurrenceTimeCommand = new DelegateCommand(CleanRecurrenceTime);

            CleanRecurrenceTypeCommand = new DelegateCommand(CleanRecurrenceType);

            CleanReminderTimeCommand = new DelegateCommand(CleanReminderTime);

            CleanStartDateCommand = new DelegateCommand(CleanStartDate);

            CleanSubfolderCommand = new DelegateCommand(CleanSubfolder);

            // The generic DelegateCommand<SubtaskDTO> receives the item passed as the command
            // parameter, so each subtask row's command acts on its own SubtaskDTO.
            DeleteSubtaskAsyncCommand = new DelegateCommand<SubtaskDTO>(
                async (SubtaskDTO subtask) => await DeleteSubtaskAsync(subtask).ConfigureAwait(true));

            DeleteTaskAsyncCommand = new DelegateCommand(async () => await DeleteTaskCommandAsync().ConfigureAwait(true));

            DeleteTaskCommentAsyncCommand = new DelegateCommand<TaskCommentDTO>(
                async (TaskCommentDTO taskComment) => await DeleteTaskCommentCommandAsync(taskComment).ConfigureAwait(true));

            FinishTaskAsyncCommand = new DelegateCommand(async () => await UpdateIsFinishedStateAsync().ConfigureAwait(true));

            OpenDeadlineOptionPickerAsyncCommand = new DelegateCommand(async () => await OpenDeadlineOptionPickerAsync().ConfigureAwait(true));

            OpenRecurrencePickerAsynCommand = new DelegateCommand(async () => await OpenRecurrencePickerAsync().ConfigureAwait(true));

            OpenRemainderDateOptionPickerAsyncCommand = new DelegateCommand(async () => await OpenRemainderDateOptionPickerAsync().ConfigureAwait(true));

            OpenFolderPickerAsyncCommand = new DelegateCommand(async () => await OpenFolderPickerAsync().ConfigureAwait(true));

            OpenRecurrenceTimePickerAsynCommand = new DelegateCommand(async () => await OpenRecurrenceTimePickerAsync().ConfigureAwait(true));

            OpenResponsablePickerAsyncCommand = new DelegateCommand(async () => await OpenResponsablePickerAsync().ConfigureAwait(true));

            OpenSubtaskDeadlineOptionPickerAsyncCommand = new DelegateCommand<SubtaskDTO>(
                async (SubtaskDTO subtask) => await OpenSubtaskDeadlineOptionPickerAsync(subtask).ConfigureAwait(true));

            OpenSubtaskStartDateOptionPickerAsyncCommand = new DelegateCommand<SubtaskDTO>(
                async (SubtaskDTO subtask) => await OpenSubtaskStartDateOptionPickerAsync(subtask).ConfigureAwait(true));

            OpenStartDateOptionPickerAsyncCommand = new DelegateCommand(async () => await OpenStartDateOptionPickerAsync().ConfigureAwait(true));

            SaveTaskAsyncCommand = new DelegateCommand(async () => await SaveTaskAsync().ConfigureAwait(true));

            SetColorFocusedOnAddSubtaskButtonCommand = new DelegateCommand(SetColorFocusedOnAddSubtaskButton);

            SetColorUnfocusedOnAddSubtaskButtonCommand = new DelegateCommand(SetColorUnfocusedOnAddSubtaskButton);

            SetColorFocusedOnAddTaskCommentButtonCommand = new DelegateCommand(SetColorFocusedOnAddTaskCommentButton);

            SetColorUnfocusedOnAddTaskCommentButtonCommand = new DelegateCommand(SetColorUnfocusedOnAddTaskCommentButton);

            UpdateSubtaskAsyncCommand = new DelegateCommand<SubtaskDTO>(
                async (SubtaskDTO subtask) => await UpdateTheSubtaskAsync(subtask).ConfigureAwait(true));

            UpdateSubtaskFinishDateAsyncCommand = new DelegateCommand<SubtaskDTO>(
                async (SubtaskDTO subtask) => await UpdateSubtaskIsFinishedStateAsync(subtask).ConfigureAwait(true));
        }

        #endregion Commands

        #region Initializers

        /// <summary>
        /// Puts every field in its unset look: secondary text colors, placeholder labels, an
        /// unfinished finish button and no minimum deadline.
        /// </summary>
        private void InitializeProperties()
        {
            AddSubtaskButtonColor = TextColors.SecondaryTextColor;
            AddTaskCommentButtonColor = TextColors.SecondaryTextColor;
            DeadlineText = "Sin establecer";
            DeadlineTextColor = TextColors.SecondaryTextColor;
            FinishTextAction = "Finalizar";
            FinishButtonColor = MainColors.UncheckColorInForm;
            // DefaultRecurrence is kept as one instance and also assigned to SelectedRecurrence
            // below, so SetSelectedDefaultFolder can put back this same object when it resets
            // recurrence.
            DefaultRecurrence = new Recurrence {Id = "{e92f475c-a9ef-4e13-847b-fef32884f139}", Name = TaskRecurrence.None.GetDescription()};
            RecurrenceTextColor = TextColors.SecondaryTextColor;
            ReminderTextColor = TextColors.SecondaryTextColor;
            SelectedSubFolderColor = TextColors.SecondaryTextColor;
            SelectedRecurrenceLabel = "Ninguna";
            SelectedRecurrenceTimeLabel = "Siempre";
            StartDateText = "Sin establecer";
            SelectedRemainderTimeLabel = "Sin recordatorio establecido";
            StartDateTextColor = TextColors.SecondaryTextColor;
            SelectedRecurrence = DefaultRecurrence;
            SelectedSubfolderText = "Seleccionar subcarpeta";
            _minDeadline = null;
            // Holds five recurrence options under fixed ids. OpenRecurrencePickerAsync builds its
            // own list with the same ids in a different order, so an id changed here must also be
            // changed there.
            _recurrenceType = new Collection<Recurrence>
                  {
                      new Recurrence
                      { Id = "{ea1bec04-8830-4ef6-9890-5d57c3783703}", Name = TaskRecurrence.TimeSpecificAndJusUntil.GetDescription() },
                      new Recurrence
                      { Id = "{cee63583-86dd-4996-92b1-d2e13f79252a}", Name = TaskRecurrence.DaysToRepeat.GetDescription() },
                      new Recurrence
                      { Id = "{e3d0eb40-0f05-406d-9812-bf44491d2f36}", Name = TaskRecurrence.SpecificTime.GetDescription() },
                      new Recurrence
                      { Id = "{03d921d0-dd2b-4f83-839b-af1125865c6f}", Name = TaskRecurrence.Annually.GetDescription() },
                      new Recurrence
                      { Id = "{1fb72e0b-a8b6-421a-8b37-5d4e1489f64a}", Name = TaskRecurrence.Monthly.GetDescription() },
                  };
        }

        #endregion Initializers

        #region Validators

        /// <summary>
        /// Checks the title first and then the date order, stopping at the first failure, which
        /// sets ToastMessage, shows a warning toast and returns false. Unlike IsValidTask, this
        /// compares full date-times, so a start at 10:00 and a deadline at 09:00 on the same day is
        /// rejected here.
        /// </summary>
        private bool IsValidSubtask(SubtaskDTO subtask)
        {
            if (string.IsNullOrEmpty(subtask.Title))
            {
                ToastMessage = "El título de la subtarea es requerido";
                ShowWarningToast();
                return false;
            }

            // The order check runs only when both dates are set; a subtask with either date
            // missing passes.
            if (subtask.StartDate.HasValue && subtask.Deadline.HasValue)
            {
                if (subtask.StartDate.Value > subtask.Deadline.Value)
                {
                    ToastMessage = "La fecha límite no puede ser mayor a la de inicio";
                    ShowWarningToast();
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Applies three rules in order: title present, start not after deadline, and start not
        /// after recurrence time. The first failure sets ToastMessage, shows a warning and returns
        /// false. For example, a start on the 12th with a deadline on the 10th passes the title
        /// check and fails the second rule.
        /// </summary>
        private bool IsValidTask()
        {
            if (string.IsNullOrEmpty(Title))
            {
                ToastMessage = "El título de la tarea es requerido";
                ShowWarningToast();
                return false;
            }

            if (_selectedStartDate.HasValue && _selectedDeadline.HasValue)
            {
                // Only the calendar day is compared, so a start and deadline on the same day pass
                // whatever their times are.
                if (_selectedStartDate.Value.Date > _selectedDeadline.Value.Date)
                {
                    ToastMessage = "La fecha límite no puede ser mayor a la de inicio";
                    ShowWarningToast();
                    return false;
                }
            }

            // When no recurrence time is set this rule is skipped; otherwise the start day must
            // not come after the recurrence day.
            if (_selectedRecurrenceTime.HasValue && _selectedStartDate.HasValue)
            {
                if (_selectedStartDate.Value.Date > _selectedRecurrenceTime.Value.Date)
                {
                    ToastMessage = "La fecha de inicio no puede ser mayor a la de recurrencia";
                    ShowWarningToast();
                    return false;
                }
            }

            return true;
        }

        #endregion Validators

        #region Methods

        /// <summary>
        /// Sends the current deadline and _minDeadline to the calendar popup. SetSelectedDates sets
        /// _minDeadline to today's date.
        /// </summary>
        private async Task OpenDeadlineOptionPickerAsync()
        {
            if (IsBusy)
            {
                return;
            }

            IsBusy = true;

            NavigationParameters navigationParameters = new NavigationParameters
            {
                {"SelectedSingleDate", _selectedDeadline},
                {"MinDeadline", _minDeadline}
            };

            // The handler is subscribed before navigating, so it is already registered when the
            // popup publishes the chosen date. The start date, reminder, recurrence time and both
            // subtask date pickers use this same event type, each with its own handler.
            EventAggregator.GetEvent<SingleDateSelectionEvent>().Subscribe(SetSelectedDeadline);

            await NavigationService.NavigateAsync("CalendarPickerPopup", navigationParameters).ConfigureAwait(false);

            IsBusy = false;
        }

        /// <summary>
        /// Opens the delete options popup directly, without the IsBusy gate that the picker methods
        /// use.
        /// </summary>
        private async Task OpenDeleteOptionsPopupAsync() => await NavigationService.NavigateAsync("TaskDeleteOptionsPopup").ConfigureAwait(true);

        /// <summary>
        /// Turns _foldersForTask into picker options of id and name, sorts them by Value, and marks
        /// the current subfolder as preselected. The chosen folder comes back through
        /// FolderForTaskSelectionEvent to SetSelectedFolderOption.
        /// </summary>
        private async Task OpenFolderPickerAsync()
        {
            if (IsBusy)
            {
                return;
            }

            IsBusy = true;

            var foldersForPicker = new Collection<SingleOptionDTO>();

            foreach (FolderForTaskDTO folder in _foldersForTask)
            {
                SingleOptionDTO singleOption = new SingleOptionDTO(folder.Id, folder.Name);

                foldersForPicker.Add(singleOption);
            }

            // Reads _selectedSubFolder directly, so a subfolder must already be chosen, for
            // example by SetSelectedDefaultFolder, before this picker opens.
            SingleOptionDTO selectedOption = new SingleOptionDTO(_selectedSubFolder.Id, _selectedSubFolder.Name);

            var folders = foldersForPicker.OrderBy(e => e.Value).ToArray();

            NavigationParameters navigationParameters = new NavigationParameters
            {
                {"OptionPickerPopupTitle", "Carpeta"},
                {"SelectedOption", selectedOption},
                {"OptionSelectionType", SingleOptionSelectionType.FolderForTask},
                {"OptionsForPicker", folders}
            };

            EventAggregator.GetEvent<FolderForTaskSelectionEvent>().Subscribe(SetSelectedFolderOption);

            await NavigationService.NavigateAsync("SingleOptionPickerPopup", navigationParameters).ConfigureAwait(false);

            IsBusy = false;
        }

        private async Task OpenRemainderDateOptionPickerAsync()
        {
            if (IsBusy)
            {
                return;
            }

            IsBusy = true;

            NavigationParameters navigationParameters = new NavigationParameters
            {
                {"SelectedSingleDate", _selectedReminderTime}
            };

            EventAggregator.GetEvent<SingleDateSelectionEvent>().Subscribe(SetSelectedRemainderTime);

            await NavigationService.NavigateAsync("DateTimePickerPopup", navigationParameters).ConfigureAwait(false);

            IsBusy = false;
        }

        /// <summary>
        /// Offers the same five recurrence types that InitializeProperties stores, in a fixed
        /// order. The preselected option is always the days-to-repeat entry, whatever
        /// SelectedRecurrence currently holds. The choice comes back through
        /// RepetitionSelectionEvent to SetSelectedRecurrenceOption.
        /// </summary>
        private async Task OpenRecurrencePickerAsync()
        {
            if (IsBusy)
            {
                return;
            }

            IsBusy = true;

            var recurrenceTypeForPicker = new Collection<SingleOptionDTO>
                                          {
                                              new SingleOptionDTO("{cee63583-86dd-4996-92b1-d2e13f79252a}",
                                                  TaskRecurrence.DaysToRepeat.GetDescription()),
                                              new SingleOptionDTO("{1fb72e0b-a8b6-421a-8b37-5d4e1489f64a}",
                                                  TaskRecurrence.Monthly.GetDescription()),
                                              new SingleOptionDTO("{03d921d0-dd2b-4f83-839b-af1125865c6f}",
                                                  TaskRecurrence.Annually.GetDescription()),
                                              new SingleOptionDTO("{e3d0eb40-0f05-406d-9812-bf44491d2f36}",
                                                  TaskRecurrence.SpecificTime.GetDescription()),
                                              new SingleOptionDTO("{ea1bec04-8830-4ef6-9890-5d57c3783703}",
                                                  TaskRecurrence.TimeSpecificAndJusUntil.GetDescription()),
                                          };

            SingleOptionDTO selectedOption =
                new SingleOptionDTO("{cee63583-86dd-4996-92b1-d2e13f79252a}",
                    TaskRecurrence.DaysToRepeat.GetDescription());

            NavigationParameters navigationParameters = new NavigationParameters
            {
                {"OptionPickerPopupTitle", "Recurrencia"},
                {"SelectedOption", selectedOption},
                {"OptionSelectionType", SingleOptionSelectionType.Repetition},
                {"OptionsForPicker", recurrenceTypeForPicker}
            };

            EventAggregator.GetEvent<RepetitionSelectionEvent>().Subscribe(SetSelectedRecurrenceOption);

            await NavigationService.NavigateAsync("SingleOptionPickerPopup", navigationParameters).ConfigureAwait(false);

            IsBusy = false;

            // Tells bound controls to ask again whether this command can run, after IsBusy has
            // been cleared.
            OpenRecurrencePickerAsynCommand.RaiseCanExecuteChanged();
        }

        private async Task OpenRecurrenceTimePickerAsync()
        {
            if (IsBusy)
            {
                return;
            }

            IsBusy = true;

            NavigationParameters navigationParameters = new NavigationParameters
            {
                {"SelectedSingleDate", _selectedRecurrenceTime}
            };

            EventAggregator.GetEvent<SingleDateSelectionEvent>().Subscribe(SetSelectedRecurrenceTime);

            await NavigationService.NavigateAsync("CalendarPickerPopup", navigationParameters).ConfigureAwait(false);

            IsBusy = false;
        }

        /// <summary>
        /// Builds the candidates from the collaborators of the selected subfolder, so the list
        /// changes whenever the folder changes. The current responsable is preselected, which means
        /// both _selectedSubFolder and _selectedResponsable must be set.
        /// </summary>
        private async Task OpenResponsablePickerAsync()
        {
            if (IsBusy)
            {
                return;
            }

            IsBusy = true;

            var responsablesForPicker = new Collection<SingleOptionDTO>();

            foreach (CollaboratorDTO collaborator in _selectedSubFolder.Collaborators)
            {
                SingleOptionDTO singleOption = new SingleOptionDTO(collaborator.Id, collaborator.FullName);

                responsablesForPicker.Add(singleOption);
            }

            SingleOptionDTO selectedOption = new SingleOptionDTO(_selectedResponsable.Id, _selectedResponsable.FullName);

            var folders = responsablesForPicker.OrderBy(e => e.Value).ToArray();

            NavigationParameters navigationParameters = new NavigationParameters
            {
                {"OptionPickerPopupTitle", "Responsable"},
                {"SelectedOption", selectedOption},
                {"OptionSelectionType", SingleOptionSelectionType.Responsable},
                {"OptionsForPicker", folders}
            };

            EventAggregator.GetEvent<ResponsableSelectionEvent>().Subscribe(SetSelectedResponsableOption);

            await NavigationService.NavigateAsync("SingleOptionPickerPopup", navigationParameters).ConfigureAwait(false);

            IsBusy = false;
        }

        /// <summary>
        /// Stores the subtask in _selectedSubtask before opening the popup, so
        /// SetSelectedSubtaskDeadline, which runs later from the event, knows which subtask to
        /// change. Unlike the task deadline picker, no minimum date is passed.
        /// </summary>
        private async Task OpenSubtaskDeadlineOptionPickerAsync(SubtaskDTO subtask)
        {
            if (IsBusy)
            {
                return;
            }

            IsBusy = true;

            _selectedSubtask = subtask;

            NavigationParameters navigationParameters = new NavigationParameters
            {
                {"SelectedSingleDate", subtask.Deadline}
            };

            EventAggregator.GetEvent<SingleDateSelectionEvent>().Subscribe(SetSelectedSubtaskDeadline);

            await NavigationService.NavigateAsync("CalendarPickerPopup", navigationParameters).ConfigureAwait(false);

            IsBusy = false;
        }

        /// <summary>
        /// Works like the subtask deadline picker, but passes the subtask's StartDate and routes
        /// the result to SetSelectedSubtaskStartDate through _selectedSubtask.
        /// </summary>
        private async Task OpenSubtaskStartDateOptionPickerAsync(SubtaskDTO subtask)
        {
            if (IsBusy)
            {
                return;
            }

            IsBusy = true;

            _selectedSubtask = subtask;

            NavigationParameters navigationParameters = new NavigationParameters
            {
                {"SelectedSingleDate", subtask.StartDate}
            };

            EventAggregator.GetEvent<SingleDateSelectionEvent>().Subscribe(SetSelectedSubtaskStartDate);

            await NavigationService.NavigateAsync("CalendarPickerPopup", navigationParameters).ConfigureAwait(false);

            IsBusy = false;
        }

        private async Task OpenStartDateOptionPickerAsync()
        {
            if (IsBusy)
            {
                return;
            }

            IsBusy = true;

            NavigationParameters navigationParameters = new NavigationParameters
            {
                {"SelectedSingleDate", _selectedStartDate}
            };

            EventAggregator.GetEvent<SingleDateSelectionEvent>().Subscribe(SetSelectedStartDate);

            await NavigationService.NavigateAsync("CalendarPickerPopup", navigationParameters).ConfigureAwait(false);

            IsBusy = false;
        }

        /// <summary>
        /// Shows the main activity indicator before validating. If validation fails, IsBusy and the
        /// indicator are both reset before returning so the form stays usable. Otherwise it awaits
        /// UpdateAsync when editing an existing task, or CreateTaskAsync when creating one, and
        /// then clears both.
        /// </summary>
        private async Task SaveTaskAsync()
        {
            if (IsBusy)
            {
                return;
            }

            IsBusy = true;

            SetPrincipalActivityIndicatorVisibility(true);

            if (!IsValidTask())
            {
                IsBusy = false;
                SetPrincipalActivityIndicatorVisibility(false);
                return;
            }

            if (_isEditView)
            {
                await UpdateAsync().ConfigureAwait(true);
            }
            else
            {
                await CreateTaskAsync().ConfigureAwait(true);
            }

            IsBusy = false;

            SetPrincipalActivityIndicatorVisibility(false);
        }

        /// <summary>
        /// These four handlers color the add-subtask and add-comment buttons in the primary color
        /// while focused and in the secondary text color otherwise.
        /// </summary>
        private void SetColorFocusedOnAddSubtaskButton() => AddSubtaskButtonColor = MainColors.PrimaryColor;

        private void SetColorUnfocusedOnAddSubtaskButton() => AddSubtaskButtonColor = TextColors.SecondaryTextColor;

        private void SetColorFocusedOnAddTaskCommentButton() => AddTaskCommentButtonColor = MainColors.PrimaryColor;

        private void SetColorUnfocusedOnAddTaskCommentButton() => AddTaskCommentButtonColor = TextColors.SecondaryTextColor;

        /// <summary>
        /// Keeps only the date part of the published value, so a pick at 3:45 PM is stored as
        /// midnight of that day.
        /// </summary>
        private void SetSelectedDeadline(DateTime eventParameters) => SelectedDeadline = eventParameters.Date;

        /// <summary>
        /// When no subfolder is chosen, falls back to the folder in _foldersForTask with the fixed
        /// id shown here; First throws if that folder is missing. Any other folder is shown by name
        /// in primary text and marked as selected, while the fallback folder shows the placeholder
        /// and counts as unselected. Both paths make the current user (UserConfigurations.Id) the
        /// responsable, which throws if the user is not among the folder's collaborators, and reset
        /// recurrence to DefaultRecurrence.
        /// </summary>
        private void SetSelectedDefaultFolder()
        {
            if (SelectedSubFolder == null)
            {
                SelectedSubFolder = _foldersForTask.First(e => e.Id.Equals("{0c367a78-692d-4a19-a1ec-dc3a375b51a9}"));
            }

            if (SelectedSubFolder.Id != "{0c367a78-692d-4a19-a1ec-dc3a375b51a9}")
            {
                SelectedSubfolderText = SelectedSubFolder.Name;
                SelectedSubFolderColor = TextColors.PrimaryTextColor;
                IsSubfolderSelected = true;
                SelectedResponsable = SelectedSubFolder.Collaborators.First(e => e.Id.Equals(UserConfigurations.Id));
                SelectedRecurrence = DefaultRecurrence;
                return;
            }

            SelectedSubfolderText = "Seleccionar subcarpeta";
            SelectedSubFolderColor = TextColors.SecondaryTextColor;
            IsSubfolderSelected = false;
            SelectedResponsable = SelectedSubFolder.Collaborators.First(e => e.Id.Equals(UserConfigurations.Id));
            SelectedRecurrence = DefaultRecurrence;
        }

        /// <summary>
        /// Sets both deadline and start date to today at midnight, and records that deadline in
        /// _minDeadline, which OpenDeadlineOptionPickerAsync passes to the calendar popup as
        /// MinDeadline.
        /// </summary>
        private void SetSelectedDates()
        {
            SelectedDeadline = DateTime.Now.Date;
            SelectedStartDate = DateTime.Now.Date;

            _minDeadline = SelectedDeadline;
        }

        #endregion Methods
    }
}
