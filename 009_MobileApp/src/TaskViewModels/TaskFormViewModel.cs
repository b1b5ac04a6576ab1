using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Linq;
using System.Threading.Tasks;
using Acr.UserDialogs;
using Application.MobileApp.Configurations;
using Application.MobileApp.DTOs;
using Application.MobileApp.Events;
using Application.Shared;
using Application.Shared.RecurrenceToTaskRequests;
using Application.Shared.SubtaskRequests;
using Application.Shared.TaskRequests;
using Domain.Entities;
using Domain.Enums;
using MobileApp.ViewModels;
using Prism.Commands;
using Prism.Events;
using Prism.Navigation;
using Xamarin.Essentials;
using Rg.Plugins.Popup.Extensions;
using Application.Platform.Colors;
using Application.Platform.Extensions;

namespace MobileApp.TaskViewModels
{
    /// <summary>
    ///     View model for task form page
    /// </summary>
    public partial class TaskFormViewModel : BaseTaskViewModel, INavigationAware
    {
        #region -- Private attributes --

        private readonly string DefaultRecurrenceToTaskId = "{6906e1a3-1a22-40c7-b37c-f2100f8f5ef1}";
        private readonly string DefaultRecurrenceType = "{e92f475c-a9ef-4e13-847b-fef32884f139}";
        private Color _addSubtaskButtonColor;
        private Color _addTaskCommentButtonColor;
        private string _deadlineText;
        private Color _deadlineTextColor;
        private Color _finishButtonColor;
        private string _finishTextAction;
        private bool _isCreateView;
        private bool _isDeadlineSelected;
        private bool _isEdited;
        private bool _isEditView;
        private bool _isFinished;
        private bool _isPersonalTasksVisible;
        private bool _isRecurrenceSelected;
        private bool _isRecurrendeTimeSelected;
        private bool _isRecurrenceTiemeVisible;
        private bool _isRecurrenceVisible;
        private bool _isReminderTimeSelected;
        private bool _isSubfolderSelected;
        private bool _isStartDateSelected;
        private List<PortfolioDTO> _folderForProjects;
        private ObservableCollection<FolderForTaskDTO> _foldersForTask;
        private DateTime? _minDeadline;
        private Collection<Recurrence> _recurrenceType;
        private Color _recurrenceTextColor;
        private Color _reminderTextColor;
        private Color _repeatUntilColor;
        private DateTime? _selectedDeadline;
        private FolderForTaskDTO _selectedSubFolder;
        private Color _selectedSubfolderColor;
        private string _selectedSubfolderText;
        private Recurrence _selectedRecurrence;
        private string _selectedRecurrenceLabel;
        private DateTime? _selectedRecurrenceTime;
        private DateTime? _selectedReminderTime;
        private string _selectedRemainderTimeLabel;
        private string _selectedRecurrenceTimeLabel;
        private CollaboratorDTO _selectedResponsable;
        private DateTime? _selectedStartDate;
        private string _startDateText;
        private Color _startDateTextColor;
        private string _subtaskTitle;
        private int _tabCount;
        private SubtaskDTO _selectedSubtask;

        /// <summary>
        ///     Color for add subtask button
        /// </summary>
        public Color AddSubtaskButtonColor
        {
            get => _addSubtaskButtonColor;
            set
            {
                if (_addSubtaskButtonColor != value)
                {
                    _addSubtaskButtonColor = value;
                    RaisePropertyChanged(nameof(AddSubtaskButtonColor));
                }
            }
        }

        /// <summary>
        ///     Color for add task comment button
        /// </summary>
        public Color AddTaskCommentButtonColor
        {
            get => _addTaskCommentButtonColor;
            set
            {
                if (_addTaskCommentButtonColor != value)
                {
                    _addTaskCommentButtonColor = value;
                    RaisePropertyChanged(nameof(AddTaskCommentButtonColor));
                }
            }
        }

        /// <summary>
        ///     Stored RecurrenceToTaskId
        /// </summary>
        public string CurrentRecurrenceToTaskId { get; set; }

        /// <summary>
        ///     Text for deadline
        /// </summary>
        public string DeadlineText
        {
            get => _deadlineText;
            set
            {
                if (_deadlineText != value)
                {
                    _deadlineText = value;
                    RaisePropertyChanged(nameof(DeadlineText));
                }
            }
        }

        /// <summary>
        ///     Text color for deadline
        /// </summary>
        public Color DeadlineTextColor
        {
            get => _deadlineTextColor;
            set
            {
                if (_deadlineTextColor != value)
                {
                    _deadlineTextColor = value;
                    RaisePropertyChanged(nameof(DeadlineTextColor));
                }
            }
        }

        /// <summary>
        ///   Color of finish button
        /// </summary>
        public Color FinishButtonColor
        {
            get => _finishButtonColor;
            set
            {
                if (_finishButtonColor != value)
                {
                    _finishButtonColor = value;
                    RaisePropertyChanged(nameof(FinishButtonColor));
                }
            }
        }

        /// <summary>
        ///     Finished action text
        /// </summary>
        public string FinishTextAction
        {
            get => _finishTextAction;
            set
            {
                if (_finishTextAction != value)
                {
                    _finishTextAction = value;
                    RaisePropertyChanged(nameof(FinishTextAction));
                }
            }
        }

        /// <summary>
        ///     None recurrence to display
        /// </summary>
        public Recurrence DefaultRecurrence { get; set; }

        /// <summary>
        ///     Folder for projects to display
        /// </summary>
        public List<PortfolioDTO> FolderForProjects
        {
            get => _folderForProjects;
            set
            {
                if (_folderForProjects != value)
                {
                    _folderForProjects = value;
                    RaisePropertyChanged(nameof(FolderForProjects));
                }
            }
        }

        /// <summary>
        ///     Folder for tasks to diplay
        /// </summary>
        public ObservableCollection<FolderForTaskDTO> FoldersForTask
        {
            get => _foldersForTask;
            set
            {
                if (_foldersForTask != value)
                {
                    _foldersForTask = value;
                    RaisePropertyChanged(nameof(FoldersForTask));
                }
            }
        }

        /// <summary>
        ///     Validate if current view is create view
        /// </summary>
        public bool IsCreateView
        {
            get => _isCreateView;
            set
            {
                if (_isCreateView != value)
                {
                    _isCreateView = value;
                    RaisePropertyChanged(nameof(IsCreateView));
                }
            }
        }

        /// <summary>
        ///     Valida if deadline is selected
        /// </summary>
        public bool IsDeadlineSelected
        {
            get => _isDeadlineSelected;
            set
            {
                if (_isDeadlineSelected != value)
                {
                    _isDeadlineSelected = value;
                    RaisePropertyChanged(nameof(IsDeadlineSelected));
                }
            }
        }

        /// <summary>
        ///     Validate if current view is edit view
        /// </summary>
        public bool IsEditView
        {
            get => _isEditView;
            set
            {
                if (_isEditView != value)
                {
                    _isEditView = value;
                    RaisePropertyChanged(nameof(IsEditView));
                }
            }
        }

        /// <summary>
        ///     Validate if task is finished
        /// </summary>
        public bool IsFinished
        {
            get => _isFinished;
            set
            {
                if (_isFinished != value)
                {
                    _isFinished = value;
                    RaisePropertyChanged(nameof(IsFinished));
                }

                // Runs even when the value did not change, so setting IsFinished to its current
                // value still refreshes the finish date text, button color and action label.
                if (value)
                {
                    // The finish date shown is the moment of the call, not a date read from the
                    // task; for example it could read "Lun, 05 Feb 2024" after FirstCharToUpper
                    // capitalizes the day.
                    FinishDateText = DateTime.Now.ToString("ddd, dd MMM yyy").FirstCharToUpper();
                    FinishButtonColor = MainColors.CheckColor;
                    FinishTextAction = "Desfinalizar";
                }
                else
                {
                    FinishDateText = null;
                    FinishButtonColor = MainColors.UncheckColorInForm;
                    FinishTextAction = "Finalizar";
                }
            }
        }

        /// <summary>
        ///     Validate if a recurrence is selected
        /// </summary>
        public bool IsRecurrenceSelected
        {
            get => _isRecurrenceSelected;
            set
            {
                if (_isRecurrenceSelected != value)
                {
                    _isRecurrenceSelected = value;
                    RaisePropertyChanged(nameof(IsRecurrenceSelected));
                }

                // Recurrence time visibility always follows the selection flag, and it is
                // reapplied even when the flag did not change.
                if (!value)
                    IsRecurrenceTimeVisible = false;
                else
                    IsRecurrenceTimeVisible = true;
            }
        }

        /// <summary>
        ///     Validate if recurrence time is visible
        /// </summary>
        public bool IsRecurrenceTimeVisible
        {
            get => _isRecurrenceTiemeVisible;
            set
            {
                if (_isRecurrenceTiemeVisible != value)
                {
                    _isRecurrenceTiemeVisible = value;
                    RaisePropertyChanged(nameof(IsRecurrenceTimeVisible));
                }
            }
        }

        /// <summary>
        ///     Validate if a recurrence time is selected
        /// </summary>
        public bool IsRecurrendeTimeSelected
        {
            get => _isRecurrendeTimeSelected;
            set
            {
                if (_isRecurrendeTimeSelected != value)
                {
                    _isRecurrendeTimeSelected = value;
                    RaisePropertyChanged(nameof(IsRecurrendeTimeSelected));
                }
            }
        }

        /// <summary>
        ///     Validate if recurrence labels are visible
        /// </summary>
        public bool IsRecurrenceVisible
        {
            get => _isRecurrenceVisible;
            set
            {
                if (_isRecurrenceVisible != value)
                {
                    _isRecurrenceVisible = value;
                    RaisePropertyChanged(nameof(IsRecurrenceVisible));
                }
            }
        }

        /// <summary>
        ///     Validate if remainder time is selected
        /// </summary>
        public bool IsReminderTimeSelected
        {
            get => _isReminderTimeSelected;
            set
            {
                if (_isReminderTimeSelected != value)
                {
                    _isReminderTimeSelected = value;
                    RaisePropertyChanged(nameof(IsReminderTimeSelected));
                }
            }
        }

        /// <summary>
        ///     Validate if subfolder is selected
        /// </summary>
        public bool IsSubfolderSelected
        {
            get => _isSubfolderSelected;
            set
            {
                if (_isSubfolderSelected != value)
                {
                    _isSubfolderSelected = value;
                    RaisePropertyChanged(nameof(IsSubfolderSelected));
                }
            }
        }

        /// <summary>
        ///     Validate if start date is selected
        /// </summary>
        public bool IsStartDateSelected
        {
            get => _isStartDateSelected;
            set
            {
                if (_isStartDateSelected != value)
                {
                    _isStartDateSelected = value;
                    RaisePropertyChanged(nameof(IsStartDateSelected));
                }
            }
        }

        /// <summary>
        ///     Text color for recurrence
        /// </summary>
        public Color RecurrenceTextColor
        {
            get => _recurrenceTextColor;
            set
            {
                if (_recurrenceTextColor != value)
                {
                    _recurrenceTextColor = value;
                    RaisePropertyChanged(nameof(RecurrenceTextColor));
                }
            }
        }

        /// <summary>
        ///     Text color for reminder
        /// </summary>
        public Color ReminderTextColor
        {
            get => _reminderTextColor;
            set
            {
                if (_reminderTextColor != value)
                {
                    _reminderTextColor = value;
                    RaisePropertyChanged(nameof(ReminderTextColor));
                }
            }
        }

        /// <summary>
        ///     Text color for repeat until
        /// </summary>
        public Color RepeatUntilColor
        {
            get => _repeatUntilColor;
            set
            {
                if (_repeatUntilColor != value)
                {
                    _repeatUntilColor = value;
                    RaisePropertyChanged(nameof(RepeatUntilColor));
                }
            }
        }

        /// <summary>
        ///     Selected deadline
        /// </summary>
        public DateTime? SelectedDeadline
        {
            get => _selectedDeadline;
            set
            {
                if (_selectedDeadline != value)
                {
                    _selectedDeadline = value;
                    RaisePropertyChanged(nameof(SelectedDeadline));
                    // The row shows the chosen day; recurrence steps from both dates, so it is offered once both are set.
                    DeadlineText = value?.ToString("ddd, dd MMM yyy").FirstCharToUpper() ?? "Sin establecer";
                    DeadlineTextColor = value == null ? TextColors.SecondaryTextColor : TextColors.PrimaryTextColor;
                    IsDeadlineSelected = value.HasValue;
                    IsRecurrenceVisible = value.HasValue && _selectedStartDate.HasValue;
                }
            }
        }

        /// <summary>
        ///     Selected subfolder by user
        /// </summary>
        public FolderForTaskDTO SelectedSubFolder
        {
            get => _selectedSubFolder;
            set
            {
                if (_selectedSubFolder != value)
                {
                    _selectedSubFolder = value;

                    // Setting a subfolder always makes the current user the responsible person;
                    // First throws if the user is not among that folder's collaborators, so every
                    // selectable folder must list the user.
                    SelectedResponsable = value.Collaborators.First(e => e.Id.Equals(UserConfigurations.Id));

                    RaisePropertyChanged(nameof(SelectedSubFolder));
                }
            }
        }

        /// <summary>
        ///     Text color for Selected subfolder
        /// </summary>
        public Color SelectedSubFolderColor
        {
            get => _selectedSubfolderColor;
            set
            {
                if (_selectedSubfolderColor != value)
                {
                    _selectedSubfolderColor = value;
                    RaisePropertyChanged(nameof(SelectedSubFolderColor));
                }
            }
        }

        /// <summary>
        ///     Text for Selected subfolder
        /// </summary>
        public string SelectedSubfolderText
        {
            get => _selectedSubfolderText;
            set
            {
                if (_selectedSubfolderText != value)
                {
                    _selectedSubfolderText = value;
                    RaisePropertyChanged(nameof(SelectedSubfolderText));
                }
            }
        }

        /// <summary>
        ///     Selected recurrence type
        /// </summary>
        public Recurrence SelectedRecurrence
        {
            get => _selectedRecurrence;
            set
            {
                if (_selectedRecurrence != value)
                {
                    _selectedRecurrence = value;
                    RaisePropertyChanged(nameof(SelectedRecurrence));

                    // Reads DefaultRecurrence.Id, so DefaultRecurrence must be assigned before any
                    // recurrence is set, and a null value would throw here; the setter only runs
                    // this block when the value changes.
                    if (value.Id == DefaultRecurrence.Id)
                    {
                        IsRecurrenceSelected = false;
                        IsRecurrenceTimeVisible = false;
                        RepeatUntilColor = TextColors.SecondaryTextColor;
                        SelectedRecurrenceLabel = "Ninguna";
                        // Picking no recurrence also drops the repeat-until date, which in turn
                        // resets its label to "Siempre" through the SelectedRecurrenceTime setter.
                        SelectedRecurrenceTime = null;
                    }
                    else
                    {
                        IsRecurrenceSelected = true;
                        IsRecurrenceTimeVisible = true;
                        RepeatUntilColor = TextColors.PrimaryTextColor;
                        SelectedRecurrenceLabel = value.Name;
                    }
                }
            }
        }

        /// <summary>
        ///     Selected recurrence label
        /// </summary>
        public string SelectedRecurrenceLabel
        {
            get => _selectedRecurrenceLabel;
            set
            {
                if (_selectedRecurrenceLabel != value)
                {
                    _selectedRecurrenceLabel = value;
                    RaisePropertyChanged(nameof(SelectedRecurrenceLabel));
                }
            }
        }

        /// <summary>
        ///     Selected recurrence time
        /// </summary>
        public DateTime? SelectedRecurrenceTime
        {
            get => _selectedRecurrenceTime;
            set
            {
                if (_selectedRecurrenceTime != value)
                {
                    _selectedRecurrenceTime = value;
                    RaisePropertyChanged(nameof(SelectedRecurrenceTime));

                    // Null means the series repeats with no end date, shown as "Siempre"; any date
                    // is shown in the same short day format as the other labels.
                    if (value == null)
                    {
                        SelectedRecurrenceTimeLabel = "Siempre";
                        IsRecurrendeTimeSelected = false;
                    }
                    else
                    {
                        IsRecurrendeTimeSelected = true;
                        SelectedRecurrenceTimeLabel = value.Value.ToString("ddd, dd MMM yyy").FirstCharToUpper();
                    }
                }
            }
        }

        /// <summary>
        ///     Selected recurrence time label
        /// </summary>
        public string SelectedRecurrenceTimeLabel
        {
            get => _selectedRecurrenceTimeLabel;
            set
            {
                if (_selectedRecurrenceTimeLabel != value)
                {
                    _selectedRecurrenceTimeLabel = value;
                    RaisePropertyChanged(nameof(SelectedRecurrenceTimeLabel));
                }
            }
        }

        /// <summary>
        ///     Selected remainder time
        /// </summary>
        public DateTime? SelectedReminderTime
        {
            get => _selectedReminderTime;
            set
            {
                if (_selectedReminderTime != value)
                {
                    _selectedReminderTime = value;
                    RaisePropertyChanged(nameof(SelectedReminderTime));
                }

                // Runs on every set, not only on change, so assigning null again still restores
                // the "no reminder" label and secondary color.
                if (value == null)
                {
                    IsReminderTimeSelected = false;
                    ReminderTextColor = TextColors.SecondaryTextColor;
                    SelectedRemainderTimeLabel = "Sin recordatorio establecido";
                }
                else
                {
                    IsReminderTimeSelected = true;
                    ReminderTextColor = TextColors.PrimaryTextColor;
                    // Builds the label from the date plus hour and minute in 24-hour form; a
                    // reminder on a Monday at 14:05 yields "Recordar Lun, 05 Feb 2024 a la(s)
                    // 14:05".
                    SelectedRemainderTimeLabel = "Recordar " + value.Value.ToString("ddd, dd MMM yyy")
                        .FirstCharToUpper() + " a la(s) " + value.Value.ToString("HH") + ":" +
                        value.Value.ToString("mm");
                }
            }
        }

        /// <summary>
        ///     Selected remainder time label
        /// </summary>
        public string SelectedRemainderTimeLabel
        {
            get => _selectedRemainderTimeLabel;
            set
            {
                if (_selectedRemainderTimeLabel != value)
                {
                    _selectedRemainderTimeLabel = value;
                    RaisePropertyChanged(nameof(SelectedRemainderTimeLabel));
                }
            }
        }

        /// <summary>
        ///     Selected responsable by user
        /// </summary>
        public CollaboratorDTO SelectedResponsable
        {
            get => _selectedResponsable;
            set
            {
                if (_selectedResponsable != value)
                {
                    _selectedResponsable = value;
                    RaisePropertyChanged(nameof(SelectedResponsable));
                }
            }
        }

        /// <summary>
        ///     Selected start task date 
        /// </summary>
        public DateTime? SelectedStartDate
        {
            get => _selectedStartDate;
            set
            {
                if (_selectedStartDate != value)
                {
                    _selectedStartDate = value;
                    RaisePropertyChanged(nameof(SelectedStartDate));
                    StartDateText = value?.ToString("ddd, dd MMM yyy").FirstCharToUpper() ?? "Sin establecer";
                    StartDateTextColor = value == null ? TextColors.SecondaryTextColor : TextColors.PrimaryTextColor;
                    IsStartDateSelected = value.HasValue;
                    IsRecurrenceVisible = value.HasValue && _selectedDeadline.HasValue;
                }
            }
        }

        /// <summary>
        ///     Text for start date
        /// </summary>
        public string StartDateText
        {
            get => _startDateText;
            set
            {
                if (_startDateText != value)
                {
                    _startDateText = value;
                    RaisePropertyChanged(nameof(StartDateText));
                }
            }
        }

        /// <summary>
        ///     Text color for start date
        /// </summary>
        public Color StartDateTextColor
        {
            get => _startDateTextColor;
            set
            {
                if (_startDateTextColor != value)
                {
                    _startDateTextColor = value;
                    RaisePropertyChanged(nameof(StartDateTextColor));
                }
            }
        }

        /// <summary>
        ///     Current subtask title to adding
        /// </summary>
        public string SubtaskTitle
        {
            get => _subtaskTitle;
            set
            {
                if (_subtaskTitle != value)
                {
                    _subtaskTitle = value;
                    RaisePropertyChanged(nameof(SubtaskTitle));
                }
            }
        }

        /// <summary>
        ///     Current TabHost selected tab index
        /// </summary>
        public int TabCount
        {
            get => _tabCount;
            set
            {
                if (_tabCount != value)
                {
                    _tabCount = value;
                    RaisePropertyChanged(nameof(TabCount));
                }
            }
        }

        /// <summary>
        ///     Recurrence to task id 
        /// </summary>
        public string RecurrenceToTaskId { get; set; }

        /// <summary>
        ///     Validate if a task of task serial is the last
        /// </summary>
        public bool? IsTheLast { get; set; }

        /// <summary>
        ///     Validate if task is assigned
        /// </summary>
        public bool IsAssignedTask { get; set; }

        /// <summary>
        ///     Update type when update a task
        /// </summary>
        public UpdateType UpdateType { get; set; }

        /// <summary>
        ///     Preference keys: the list pages reload when they appear again, and know the form was a popup's next step
        /// </summary>
        public bool IsReload => Preferences.Get(nameof(IsReload), false);

        public bool IsComeFromPopup => Preferences.Get(nameof(IsComeFromPopup), false);

        #endregion

        #region -- Public properties --

        /// <summary>
        ///     Command to add new subtask
        /// </summary>
        public DelegateCommand AddSubtaskAsyncCommand { get; private set; }

        /// <summary>
        ///     Command to add new task comment
        /// </summary>
        public DelegateCommand AddTaskCommentAsyncCommand { get; private set; }

        /// <summary>
        ///     Command to clear deadline field
        /// </summary>
        public DelegateCommand CleanDeadlineCommand { get; private set; }

        /// <summary>
        ///     Command to clear recurrence time field
        /// </summary>
        public DelegateCommand CleanRecurrenceTimeCommand { get; private set; }

        /// <summary>
        ///     Command to clear recurrence type field
        /// </summary>
        public DelegateCommand CleanRecurrenceTypeCommand { get; private set; }

        /// <summary>
        ///     Command to clear reminder time field
        /// </summary>
        public DelegateCommand CleanReminderTimeCommand { get; private set; }

        /// <summary>
        ///     Command to clear start date field
        /// </summary>
        public DelegateCommand CleanStartDateCommand { get; private set; }

        /// <summary>
        ///     Command to clear subfolder field
        /// </summary>
        public DelegateCommand CleanSubfolderCommand { get; private set; }

        /// <summary>
        ///     Command to delete task
        /// </summary>
        public DelegateCommand DeleteTaskAsyncCommand { get; private set; }

        /// <summary>
        ///     Command to delete task comment
        /// </summary>
        public DelegateCommand<TaskCommentDTO> DeleteTaskCommentAsyncCommand { get; private set; }

        /// <summary>
        ///     Command to finish task
        /// </summary>
        public DelegateCommand FinishTaskAsyncCommand { get; private set; }

        /// <summary>
        ///     Command to open deadline option pickers
        /// </summary>
        public DelegateCommand OpenDeadlineOptionPickerAsyncCommand { get; private set; }

        /// <summary>
        ///     Command to open folder picker
        /// </summary>
        public DelegateCommand OpenFolderPickerAsyncCommand { get; private set; }

        /// <summary>
        ///     Command to open reminder date picker
        /// </summary>
        public DelegateCommand OpenRemainderDateOptionPickerAsyncCommand { get; private set; }

        /// <summary>
        ///     Command to open recurrence picker
        /// </summary>
        public DelegateCommand OpenRecurrencePickerAsynCommand { get; private set; }

        /// <summary>
        ///     Command to open recurrence time picker
        /// </summary>
        public DelegateCommand OpenRecurrenceTimePickerAsynCommand { get; private set; }

        /// <summary>
        ///     Command to open responsable picker
        /// </summary>
        public DelegateCommand OpenResponsablePickerAsyncCommand { get; private set; }

        /// <summary>
        ///     Command to open start date option picker
        /// </summary>
        public DelegateCommand OpenStartDateOptionPickerAsyncCommand { get; private set; }

        /// <summary>
        ///     Command to save task
        /// </summary>
        public DelegateCommand SaveTaskAsyncCommand { get; private set; }

        /// <summary>
        ///     Command to change color for add subtask button
        /// </summary>
        public DelegateCommand SetColorFocusedOnAddSubtaskButtonCommand { get; private set; }

        /// <summary>
        ///     Command to change color for add subtask button
        /// </summary>
        public DelegateCommand SetColorUnfocusedOnAddSubtaskButtonCommand { get; private set; }

        /// <summary>
        ///     Command to change color for add task comment button
        /// </summary>
        public DelegateCommand SetColorFocusedOnAddTaskCommentButtonCommand { get; private set; }

        /// <summary>
        ///     Command to change color for add task comment button
        /// </summary>
        public DelegateCommand SetColorUnfocusedOnAddTaskCommentButtonCommand { get; private set; }

        public DelegateCommand<SubtaskDTO> DeleteSubtaskAsyncCommand { get; private set; }

        public DelegateCommand<SubtaskDTO> OpenSubtaskDeadlineOptionPickerAsyncCommand { get; private set; }

        public DelegateCommand<SubtaskDTO> OpenSubtaskStartDateOptionPickerAsyncCommand { get; private set; }

        public DelegateCommand<SubtaskDTO> UpdateSubtaskAsyncCommand { get; private set; }

        public DelegateCommand<SubtaskDTO> UpdateSubtaskFinishDateAsyncCommand { get; private set; }

        #endregion

        #region -- Constructor --

        /// <summary>
        ///     Overload constructor
        /// </summary>
        /// <param name="eventAggregator">Instance of IEventAggregator</param>
        /// <param name="navigationService">Instance of INavigationService</param>
        public TaskFormViewModel(IEventAggregator eventAggregator, INavigationService navigationService) : base(
            eventAggregator, navigationService)
        {
            // Commands are created before property defaults are set.
            InitializeCommands();
            InitializeProperties();
        }

        #endregion

        #region -- Private helpers --

#if false // another API (NewSubtaskRequest, SubtaskRepository.AddAsync, APIResponseCodeType.Created); AddSubtaskAsync of .SelectionsAndUpdates is built
        /// <summary>
        ///     Add subtask into task
        /// </summary>
        /// <returns>A task representing the asynchronous operation</returns>
        private async Task AddSubtaskAsync()
        {
            if (IsBusy)
                return;

            IsBusy = true;
            // The button color resets before validation, so it also returns to gray when the title
            // is blank.
            AddSubtaskButtonColor = MainColors.LightGrayColor;

            // A blank or whitespace title is ignored silently, with no message to the user.
            if (string.IsNullOrWhiteSpace(SubtaskTitle))
            {
                IsBusy = false;
                return;
            }

            var token = await GetToken().ConfigureAwait(true);

            var request = new NewSubtaskRequest
            {
                CreationDate = DateTime.Now,
                Title = SubtaskTitle,
                TaskId = SelectedTask.Id
            };

            var result = await UnitOfWork.SubtaskRepository.AddAsync(request, token).ConfigureAwait(true);

            if (!result.Item1.Equals(APIResponseCodeType.Created))
            {
                ToastMessage = "Por el momento no es posible crear una subtarea";
                ShowDangerToast();
                IsBusy = false;
                return;
            }

            // The input is cleared only after the server accepted the subtask, so a failed add
            // keeps the typed text for another try.
            SubtaskTitle = null;

            var subtask = new SubtaskDTO();
            // The local item is copied from the server response, so it carries the server-assigned
            // id needed for a later delete.
            subtask.CopyPropertiesToNew(result.Item2);
            Subtasks.Add(subtask);
            // Switches between the subtask list and the "not found" message after each change.
            IsVisibleSubtask = Subtasks.Any();
            IsVisibleSubtaskNotFound = !IsVisibleSubtask;

            IsBusy = false;
        }
#endif

#if false // another API (NewTaskRequest, TaskRepository.AddAsync, SelectedSubFolder.AssociatedProjectId, TaskCollectionPage); CreateTaskAsync of .CreateTask is built
        /// <summary>
        ///     Add task to database
        /// </summary>
        /// <returns>A task representing the asynchronous operation</returns>
        private async Task AddTaskAsync()
        {
            var token = await GetToken().ConfigureAwait(true);
            NewTaskRequest request;

            // Personal tasks take project and portfolio from the chosen subfolder and are flagged
            // FromSubfolder; otherwise the current project is used.
            if (_isPersonalTasksVisible)
            {
                request = new NewTaskRequest
                {
                    CreationDate = DateTime.UtcNow.ToLocalTime(),
                    Deadline = SelectedDeadline,
                    Description = Description,
                    PriorityLevelId = DefaultPriorityLevel.Id,
                    ProjectId = SelectedSubFolder.AssociatedProjectId,
                    PortfolioId = SelectedSubFolder.PortfolioId,
                    RecurrenceId = SelectedRecurrence.Id,
                    RecurrenceTime = SelectedRecurrenceTime,
                    RecurrenceToTaskId = SelectedRecurrence.Id == DefaultRecurrence.Id
                        ? DefaultRecurrenceToTaskId
                        : null,
                    ReminderTime = SelectedReminderTime,
                    StartDate = SelectedStartDate,
                    StatusId = DefaultTaskStatus.Id,
                    Title = Title,
                    FromSubfolder = true
                };
            }
            else
            {
                request = new NewTaskRequest
                {
                    CreationDate = DateTime.UtcNow.ToLocalTime(),
                    Deadline = SelectedDeadline,
                    Description = Description,
                    PriorityLevelId = DefaultPriorityLevel.Id,
                    ProjectId = Project.Id,
                    PortfolioId = Project.PortfolioId,
                    RecurrenceId = SelectedRecurrence.Id,
                    RecurrenceTime = SelectedRecurrenceTime,
                    RecurrenceToTaskId = SelectedRecurrence.Id == DefaultRecurrence.Id
                        ? DefaultRecurrenceToTaskId
                        : null,
                    ReminderTime = SelectedReminderTime,
                    StartDate = SelectedStartDate,
                    StatusId = DefaultTaskStatus.Id,
                    Title = Title,
                    FromSubfolder = false
                };
            }

            var result = await UnitOfWork.TaskRepository.AddAsync(request, token).ConfigureAwait(true);

            if (result.Item1.Equals(APIResponseCodeType.Created))
            {
                ToastMessage = "Tarea creada correctamente";
                ShowSuccessToast();

                //If task is a recurrent task
                if (SelectedRecurrence.Id != DefaultRecurrence.Id && RecurrenceToTaskId != DefaultRecurrenceToTaskId)
                {
                    // For a recurring task the response payload is cast to the collection of
                    // generated tasks; a different payload type would throw here.
                    var newTasks = (ObservableCollection<TaskDTO>) result.Item2;
                    // Links the new tasks to their recurrence.
                    await AddRecurrenceToTaskAsync(newTasks, 1).ConfigureAwait(true);
                }

                //Clean inputs for new task
                if (_isPersonalTasksVisible)
                    SetSelectedDefaultFolder();

                // Inputs are cleared before navigating so the form starts empty if it is reused;
                // with personal tasks CleanInputs also resets the folder, which was already done
                // just above.
                CleanInputs();

                var parameters = new NavigationParameters
                {
                    {"HomeTitle", "Todas mis tareas"},
                    {"IsPersonalTasksVisible", true},
                    {"IsTeamTaskVisible", false}
                };

                // After creating, the user is always sent to the list of all personal tasks,
                // whichever project the form was opened from.
                await NavigationService.NavigateAsync("TaskCollectionPage", parameters).ConfigureAwait(true);
            }
            else
            {
                ToastMessage = "Por el momento no es posible crear tareas";
                ShowDangerToast();
            }

            // IsBusy is cleared here but never set or checked in this method, so the caller is
            // expected to manage the busy flag.
            IsBusy = false;
        }
#endif

#if false // another API (NewTaskCommentRequest, TaskCommentRepository.AddAsync, ViewActionType, TotalComments); CreateTaskCommentAsync of .CreateTask is built
        /// <summary>
        ///     Add task comment to database
        /// </summary>
        /// <returns>A task representing the asynchronous operation</returns>
        private async Task AddTaskCommentAsync()
        {
            if (IsBusy)
                return;

            IsBusy = true;
            AddTaskCommentButtonColor = MainColors.LightGrayColor;

            if (string.IsNullOrWhiteSpace(TaskComment))
            {
                IsBusy = false;
                return;
            }

            var token = await GetToken().ConfigureAwait(true);

            var request = new NewTaskCommentRequest
            {
                Text = TaskComment,
                CreatedBy = UserConfigurations.Id,
                CreationDate = DateTime.Now,
                TaskId = SelectedTask.Id
            };

            // This await lacks ConfigureAwait(true), unlike the rest; the UI properties after it
            // are set on whatever context it resumes on.
            var result = await UnitOfWork.TaskCommentRepository.AddAsync(request, token);

            if (!result.Item1.Equals(APIResponseCodeType.Created))
            {
                ToastMessage = "Por el momento no es posible crear comentarios";
                ShowDangerToast();
                IsBusy = false;
                return;
            }

            TaskComment = null;

            var taskComment = result.Item2;

            // The author fields come from the current user's settings, not the response, since the
            // current user wrote it.
            var taskCommentDTO = new TaskCommentDTO
            {
                Id = taskComment.Id,
                UserFirstName = UserConfigurations.FirstName,
                UserFirstSurname = UserConfigurations.FirstSurname,
                UserPhotoUrl = UserConfigurations.ActualPhotoUrl,
                CreationDate = taskComment.CreationDate,
                Text = taskComment.Text,
                SelfDestructed = false,
                UserId = UserConfigurations.Id,
            };

            // The view action is marked as Adding while the list is replaced and reset to None at
            // the end.
            ViewActionType = ViewActionType.Adding;
            // New comments go first, so the list runs newest to oldest.
            TaskComments.Insert(0, taskCommentDTO);
            // The collection is replaced after the insert so bindings to TaskComments see a new
            // instance.
            TaskComments = new ObservableCollection<TaskCommentDTO>(TaskComments);

            TotalComments = TaskComments.Count;
            IsTaskCommentsListVisible = TaskComments.Any();
            IsTaskCommentsNotFoundMessageVisible = !IsTaskCommentsListVisible;

            ViewActionType = ViewActionType.None;
            IsBusy = false;
        }
#endif

        /// <summary>
        ///     Clean deadline selected
        /// </summary>
        private void CleanDeadline()
        {
            SelectedDeadline = null;
        }

        /// <summary>
        ///     Clean inputs in task creation form
        /// </summary>
        private void CleanInputs()
        {
            if (_isPersonalTasksVisible)
            {
                //Select default folder
                SetSelectedDefaultFolder();
            }

            // Folder, deadline and start date are not cleared here, so the next new task keeps
            // them.
            Title = null;
            Description = null;
            CleanRecurrenceTime();
            CleanRecurrenceType();
            CleanReminderTime();

            // Also resets the finish date text and button through the IsFinished setter; if the
            // flag was already false it still reapplies.
            IsFinished = false;
        }

        /// <summary>
        ///     Clean recurrence time field
        /// </summary>
        private void CleanRecurrenceTime()
        {
            SelectedRecurrenceTime = null;
        }


        /// <summary>
        ///     Clean reminder time field
        /// </summary>
        private void CleanReminderTime()
        {
            SelectedReminderTime = null;
        }

        /// <summary>
        ///     Clean recurrence type field
        /// </summary>
        private void CleanRecurrenceType()
        {
            // Going back to no recurrence through this property also clears the repeat-until date
            // in its setter; the line below repeats that.
            SelectedRecurrence = DefaultRecurrence;
            SelectedRecurrenceTime = null;
            // The default id marks the task as having no recurrence link, which AddTaskAsync and
            // the delete options rely on.
            RecurrenceToTaskId = DefaultRecurrenceToTaskId;
        }

        /// <summary>
        ///     Clean subfolder field
        /// </summary>
        private void CleanSubfolder()
        {
            // Falls back to a fixed folder by id; First throws if _foldersForTask holds no folder
            // with that id, so the list must already contain it before this runs.
            SelectedSubFolder = _foldersForTask.First(e => e.Id.Equals("{0c367a78-692d-4a19-a1ec-dc3a375b51a9}"));
            SelectedSubfolderText = "Seleccionar subcarpeta";
            SelectedSubFolderColor = TextColors.SecondaryTextColor;
            IsSubfolderSelected = false;
            // Repeats the responsible reset done by the SelectedSubFolder setter, which already
            // chose the current user from the same folder.
            SelectedResponsable = SelectedSubFolder.Collaborators.First(e => e.Id.Equals(UserConfigurations.Id));
        }

        /// <summary>
        ///     Clean start date field
        /// </summary>
        private void CleanStartDate()
        {
            SelectedStartDate = null;
        }

#if false // the series deletes of another API (APIResponseCodeType.NoContent, DeleteRecurrenceToTaskRequest, DeleteSerialTasksRequest, CurrentRecurrenceToTaskId); DeleteTaskWithRecurrenceAsync of .CreateTask and the deletes of .RecurrenceAndSubtaskDeletes are built
        /// <summary>
        ///     Delete task and her recurrence 
        /// </summary>
        /// <returns>A task representing the asynchronous operation</returns>
        private async Task DeleteAllRecurrenceTasksAsync()
        {
            if (IsBusy)
                return;

            IsBusy = true;

            var message = "¿Estás seguro de querer eliminar esta tarea y su recurrencia?";
            var confirmResult = await Acr.UserDialogs.UserDialogs.Instance
                .ConfirmAsync(message, "Eliminar tarea", "Eliminar", "Cancelar").ConfigureAwait(true);

            if (!confirmResult)
            {
                IsBusy = false;
                return;
            }

            var token = await GetToken().ConfigureAwait(true);
            var request = new DeleteTaskByIdRequest(SelectedTask.Id);
            // Only NoContent counts as success; any other code keeps the task and leaves the form
            // open.
            var (statusCode, _) = await UnitOfWork.TaskRepository.DeleteByIdAsync(request, token).ConfigureAwait(true);

            if (!statusCode.Equals(APIResponseCodeType.NoContent))
            {
                ToastMessage = "Por el momento no es posible eliminar esta tarea";
                ShowDangerToast();
                IsBusy = false;
                return;
            }

            // The recurrence link is removed only after the task delete returned NoContent; its
            // own result is not checked, so the success toast shows even if this step fails.
            await DeleteRecurrenceToTaskAsync().ConfigureAwait(true);

            ToastMessage = "Tarea eliminada correctamente";
            ShowSuccessToast();

            IsBusy = false;

            await NavigationService.GoBackAsync(null, true, false).ConfigureAwait(true);
        }

        /// <summary>
        ///     Delete recurrence to task
        /// </summary>
        private async Task DeleteRecurrenceToTaskAsync()
        {
            var token = await GetToken().ConfigureAwait(true);

            var request = new DeleteRecurrenceToTaskRequest
            {
                RecurrenceToTaskId = RecurrenceToTaskId
            };

            await UnitOfWork.RecurrenceToTaskRepository.DeleteRecurrenceToTaskAsync(request, token).ConfigureAwait(true);
        }

        /// <summary>
        ///     Delete recurrence to task of a task of serial task
        /// </summary>
        private async Task DeleteRecurrenceToTaskOfOneTaskAsync()
        {
            var token = await GetToken().ConfigureAwait(true);

            // Uses the stored CurrentRecurrenceToTaskId, not RecurrenceToTaskId, so only the link
            // of the task shown is removed.
            var request = new DeleteRecurrenceToTaskRequest
            {
                RecurrenceToTaskId = CurrentRecurrenceToTaskId
            };

            await UnitOfWork.RecurrenceToTaskRepository.DeleteRecurrenceToTaskAsync(request, token).ConfigureAwait(true);
        }

        /// <summary>
        ///     Delete All task of serial task
        /// </summary>
        private async Task DeleteSerialTasksAsync()
        {
            var token = await GetToken().ConfigureAwait(true);

            // Removes the whole series within the current portfolio and project, keyed by the
            // recurrence link id.
            var request = new DeleteSerialTasksRequest
            {
                RecurrenceToTaskId = RecurrenceToTaskId,
                PortfolioId = Portfolio.Id,
                ProjectId = Project.Id
            };

            await UnitOfWork.TaskRepository.DeleteSerialTasksAsync(request, token).ConfigureAwait(true);
        }
#endif

#if false // repeats DeleteSubtaskAsync of .RecurrenceAndSubtaskDeletes, which the build keeps (written against APIResponseCodeType.NoContent)
        /// <summary>
        ///     Delete a subtask
        /// </summary>
        /// <param name="subtask">Subtask to delete</param>
        /// <returns>A task representing the asynchronous operation</returns>
        private async Task DeleteSubtaskAsync(SubtaskDTO subtask)
        {
            if (IsBusy)
                return;

            IsBusy = true;
            const string message = "¿Estás seguro de querer eliminar esta subtarea?";
            var confirmResult = await Acr.UserDialogs.UserDialogs.Instance
                .ConfirmAsync(message, "Eliminar subtarea", "Eliminar", "Cancelar").ConfigureAwait(true);

            if (!confirmResult)
            {
                IsBusy = false;
                return;
            }

            // Shows a spinner on the subtask row only after confirmation, so cancelling never
            // shows it.
            subtask.SetSecondaryActivityIndicatorVisibility(true);

            var token = await GetToken().ConfigureAwait(true);
            var request = new DeleteSubtaskByIdRequest(subtask.Id);
            var (statusCode, _) = await UnitOfWork.SubtaskRepository.DeleteByIdAsync(request, token)
                .ConfigureAwait(true);

            if (!statusCode.Equals(APIResponseCodeType.NoContent))
            {
                IsBusy = false;
                subtask.SetSecondaryActivityIndicatorVisibility(false);
                ToastMessage = "Por el momento no es posible eliminar esta subtarea";
                ShowDangerToast();
                return;
            }

            Subtasks.Remove(subtask);
            IsVisibleSubtask = Subtasks.Any();
            IsVisibleSubtaskNotFound = !IsVisibleSubtask;
            IsBusy = false;
            subtask.SetSecondaryActivityIndicatorVisibility(false);
            ToastMessage = "Subtarea eliminada correctamente";
            ShowSuccessToast();

            // Tells other views that this task's subtasks changed, so their indicators refresh
            // without reloading.
            var data = new UpdateTaskIndicatorDTO(AdditionalTaskData.Subtasks, false, SelectedTask.ProjectId,
                SelectedTask.PortfolioId, SelectedTask.Id);
            EventAggregator.GetEvent<UpdateTaskIndicatorEvent>().Publish(data);
        }
#endif

#if false // the task delete of another API (TaskResponsableRepository, DeletePersonalTaskRequest, UpdateIndicatorDTO, TaskDeleteType, DeleteOptionPopup, NoContent); DeleteTaskAsync and DeleteTaskCommandAsync of .DeleteTask are built
        /// <summary>
        ///     Delete task by id
        /// </summary>
        /// <returns>A task representing the asynchronous operation</returns>
        private async Task DeleteTaskAsync()
        {
            if (IsBusy)
                return;

            IsBusy = true;

            var message = string.Empty;

            // An assigned task is never deleted from here; the user is only removed as
            // responsible, and then also from personal tasks when the personal list is shown.
            if (IsAssignedTask)
            {
                message = "¿Estás seguro de querer eliminar tu asignación de esta tarea?";
                var confirmResult = await Acr.UserDialogs.UserDialogs.Instance
                    .ConfirmAsync(message, "Desasignarme", "Desasignarme", "Cancelar").ConfigureAwait(true);

                if (!confirmResult)
                {
                    IsBusy = false;
                    return;
                }

                var token1 = await GetToken().ConfigureAwait(true);
                // Takes the current user's responsible entry; First throws if the task has none
                // for the current user.
                var taskResponsableId = SelectedTask.TaskResponsable.First(e => e.UserId.Equals(UserConfigurations.Id)).Id;

                var request1 = new DeleteTaskResponsableRequest(taskResponsableId);
                var (statusCode1, _) = await UnitOfWork.TaskResponsableRepository.DeleteByIdAsync(request1, token1)
                    .ConfigureAwait(true);

                if (!statusCode1.Equals(APIResponseCodeType.NoContent))
                {
                    ToastMessage = "Por el momento no es posible desasignarte de esta tarea";
                    ShowDangerToast();
                    IsBusy = false;
                    return;
                }

                if (_isPersonalTasksVisible)
                {
                    var request2 = new DeletePersonalTaskRequest
                    {
                        PortfolioId = SelectedSubFolder.PortfolioId,
                        ProjectId = SelectedSubFolder.AssociatedProjectId,
                        TaskId = SelectedTask.Id
                    };

                    // The personal-task removal result is ignored, so the success toast follows
                    // whenever unassigning itself succeeded.
                    await UnitOfWork.TaskRepository.DeletePersonalTaskAsync(request2, token1)
                        .ConfigureAwait(true);
                }

                ToastMessage = "Ya no estás asignado a esta tarea";
                ShowSuccessToast();

                IsBusy = false;

                await NavigationService.GoBackAsync(null, true, false).ConfigureAwait(true);

                return;
            }

            message = "¿Estás seguro de querer eliminar esta tarea?";
            var confirmResult1 = await Acr.UserDialogs.UserDialogs.Instance
                .ConfirmAsync(message, "Eliminar tarea", "Eliminar", "Cancelar").ConfigureAwait(true);

            if (!confirmResult1)
            {
                IsBusy = false;
                return;
            }

            var token2 = await GetToken().ConfigureAwait(true);
            var request3 = new DeleteTaskByIdRequest(SelectedTask.Id);

            var (statusCode, _) = await UnitOfWork.TaskRepository.DeleteByIdAsync(request3, token2)
                .ConfigureAwait(true);

            if (!statusCode.Equals(APIResponseCodeType.NoContent))
            {
                ToastMessage = "Por el momento no es posible eliminar esta tarea";
                ShowDangerToast();
                IsBusy = false;
                return;
            }

            ToastMessage = "Tarea eliminada correctamente";
            ShowSuccessToast();

            // Other pages are told the task count changed only for a real deletion, not on the
            // unassign path above.
            var data = new UpdateIndicatorDTO(statusCode);
            EventAggregator.GetEvent<UpdateIndicatorEvent>().Publish(data);

            IsBusy = false;

            await NavigationService.GoBackAsync(null, true, false).ConfigureAwait(true);
        }

        /// <summary>
        ///     Show delete options
        /// </summary>
        /// <returns>A task representing the asynchronous operation</returns>
        private async Task DeleteOptionsAsync()
        {
            if (IsBusy)
                return;

            IsBusy = true;

            var deleteType = (int) TaskDeleteType.Single;

            // The picker for single versus series deletion is offered only when the loaded list
            // holds some other task whose RecurrenceToTaskId is not the default, meaning another
            // member of a series may exist.
            if (TaskList.Any(e => e.RecurrenceToTaskId != DefaultRecurrenceToTaskId && e.Id != SelectedTask.Id))
            {
                var deleteOptionPopUp = new DeleteOptionPopup();
                deleteOptionPopUp.NavigationService = NavigationService;
                await NavigationService.NavigateAsync(deleteOptionPopUp).ConfigureAwait(true);
                var result = await deleteOptionPopUp.AwaitResultAsync().ConfigureAwait(true);

                // A null or zero result means the popup was dismissed without choosing, so nothing
                // is deleted.
                if (result == null || result.Equals(0))
                {
                    IsBusy = false;
                    return;
                }

                deleteType = (int) result;
            }
            else if (SelectedTask.RecurrenceToTaskId != DefaultRecurrenceToTaskId)
            {
                deleteType = 2;
                // IsBusy must be cleared before delegating, because the delete methods return at
                // once while IsBusy is still set.
                IsBusy = false;
                await DeleteTypeAsync(deleteType).ConfigureAwait(true);
                return;
            }

            // Cleared before the call for the same reason: DeleteTaskAsync and
            // DeleteAllRecurrenceTasksAsync each check and set IsBusy themselves.
            IsBusy = false;
            await DeleteTypeAsync(deleteType).ConfigureAwait(true);
        }

        /// <summary>
        ///     Delete type of task
        /// </summary>
        /// <param name="deleteType">
        ///     1 = Delete single task
        ///     2 = Delete serial task
        /// </param>
        /// <returns>A task representing the asynchronous operation</returns>
        private async Task DeleteTypeAsync(int deleteType)
        {
            // Values other than the single and serial delete types do nothing.
            switch (deleteType)
            {
                case (int) TaskDeleteType.Single:
                    {
                        await DeleteTaskAsync().ConfigureAwait(true);
                        break;
                    }
                case (int) TaskDeleteType.Serial:
                    {
                        await DeleteAllRecurrenceTasksAsync().ConfigureAwait(true);
                        break;
                    }
            }
        }
#endif

#if false // the comment delete of another API (TaskCommentDTO.UserId/FullName/IsBusy, TotalComments, NoContent); DeleteTaskCommentCommandAsync of .DeleteTask is built
        /// <summary>
        ///     Delete task comment
        /// </summary>
        /// <param name="taskComment">Task comment to delete</param>
        /// <returns>A task representing the asynchronous operation</returns>
        private async Task DeleteTaskCommentAsync(TaskCommentDTO taskComment)
        {
            var confirmDeleteMessage = "¿Estás seguro de querer eliminar este comentario?";
            bool isTaskCommentConfirmed;

            // Deleting another user's comment asks with a message naming the author; deleting
            // one's own uses a short prompt.
            if (taskComment.UserId.Equals(UserConfigurations.Id))
            {
                // These awaits lack ConfigureAwait(true); the busy flag after them is set on
                // whatever context they resume on.
                isTaskCommentConfirmed = await UserDialogs.Instance.ConfirmAsync(confirmDeleteMessage, "Eliminar", "Eliminar", "Cancelar");
            }
            else
            {
                confirmDeleteMessage = "¿Estás seguro de querer eliminar este comentario de " + taskComment.FullName
                                      + " del chat de la tarea?";
                isTaskCommentConfirmed = await UserDialogs.Instance
                    .ConfirmAsync(confirmDeleteMessage, "Eliminar comentario", "Eliminar", "Cancelar");
            }

            // This method uses the comment's own IsBusy instead of the page flag, so several
            // comments can be deleted at once.
            if (!isTaskCommentConfirmed)
            {
                taskComment.IsBusy = false;
                return;
            }

            taskComment.IsBusy = true;

            var token = await GetToken().ConfigureAwait(true);
            var request = new DeleteTaskCommentByIdRequest(taskComment.Id);
            var result = await UnitOfWork.TaskCommentRepository.DeleteByIdAsync(request, token)
                .ConfigureAwait(true);

            if (!result.Item1.Equals(APIResponseCodeType.NoContent))
            {
                taskComment.IsBusy = false;
                ToastMessage = "Por el momento no es posible eliminar este comentarios de la tarea";
                ShowDangerToast();
                return;
            }

            // TaskComments is edited in place here, unlike the add path, which replaces the
            // collection.
            TaskComments.Remove(taskComment);

            TotalComments = TaskComments.Count;
            // IsTaskCommentsListVisible is not updated here, unlike when adding.
            IsTaskCommentsNotFoundMessageVisible = !TaskComments.Any();

            taskComment.IsBusy = false;
        }
#endif

        #endregion
    }
}
