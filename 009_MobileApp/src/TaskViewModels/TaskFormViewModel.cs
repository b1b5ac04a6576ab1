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

        #endregion
    }
}
