/*
 * Represents one task for the mobile views and raises a property-change notification through
 * RaisePropertyChanged whenever a backed property actually changes. The main constructor maps a
 * GetTaskResponse: dates go to local time, the recurrence id is matched against a fixed five-entry
 * list, and the counts become capped strings. Then GenerateCalculatedProperties derives color, day
 * text, visible date and icons, and DefineButtonVisibility picks personal or collaborator
 * indicators. Both steps read the dates and ResponsableId, so they must follow those assignments,
 * and later date changes reach the derived values only when GenerateCalculatedProperties is called
 * again. Filter screens set four result flags that IsResultOfFilter combines.
 */
using Application.MobileApp.Configurations;
using Application.MobileApp.Icons;
using Application.Platform.Colors;
using Application.Platform.Helpers;
using Application.Shared;
using Application.Shared.BaseResponses;
using Application.Shared.Extensions;
using Application.Shared.TaskResponses;
using Domain.Entities;
using Domain.Enums;
using System;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Linq;


namespace Application.MobileApp.DTOs
{
    public class TaskDTO : BaseDTO
    {
        /// <summary>
        /// Backing fields for the notifying properties below; each setter compares with its field
        /// and raises a change only when the value differs, so assigning the same value again
        /// notifies nothing.
        /// </summary>
        string _commentsCount;
        DateTime? _deadline;
        string _description;
        DateTime? _finishDate;
        bool _isAcceptOrRejectVisible;
        bool _isFinishCheckBoxVisible;
        bool _isNotificationIndicatorVisible;
        bool _isPersonalCheckVisible;
        bool _isCollaboratorInitialsVisible;
        bool _isRecurrenceIconVisible;
        bool _isReminderVisible;
        bool _isResendVisible;
        bool _isVisible;
        string _portfolioName;
        string _projectName;
        Recurrence _recurrence;
        DateTime? _recurrenceTime;
        DateTime? _reminderTime;
        /// <summary>
        /// The five Recurrence choices built by the main constructor; it stays null when the
        /// parameterless constructor is used.
        /// </summary>
        Collection<Recurrence> _recurrenceType;
        DateTime? _startDate;
        string _subtaskCount;
        string _title;
        string _userFullName;


        /// <summary>
        /// Maps TaskColor to its palette color; Finish and any value not listed fall through to
        /// gray.
        /// </summary>
        public Color Color
        {
            get
            {
                switch (TaskColor)
                {
                    case TaskColor.Red: return TaskColors.RedTaskColor;
                    case TaskColor.Orange: return TaskColors.OrangeTaskColor;
                    case TaskColor.Yellow: return TaskColors.YellowTaskColor;
                    case TaskColor.Green: return TaskColors.GreenTaskColor;
                    case TaskColor.Blue: return TaskColors.BlueTaskColor;
                    default: return TaskColors.GrayTaskColor;
                }
            }
        }
        /// <summary>
        /// Holds display text, not a number: EvaluateCommentsCount caps it at "+99".
        /// </summary>
        public string CommentsCount
        {
            get
            {
                return _commentsCount;
            }
            set
            {
                if (_commentsCount != value)
                {
                    _commentsCount = value;
                    RaisePropertyChanged(nameof(CommentsCount));
                }
            }
        }
        public DateTime Created { get; set; }
        public string CreatorId { get; set; }
        /// <summary>
        /// DaysDescription, DaysDescriptionIcon, VisibleDate and VisibleDateIcon are written by
        /// GenerateCalculatedProperties and its helpers, and their setters raise no change
        /// notification.
        /// </summary>
        public string DaysDescription { get; private set; }
        public string DaysDescriptionIcon { get; private set; }
        public DateTime? Deadline
        {
            get
            {
                return _deadline;
            }

            set
            {
                if (_deadline != value)
                {
                    _deadline = value;
                    RaisePropertyChanged(nameof(Deadline));
                }
            }
        }
        public string Description
        {
            get
            {
                return _description;
            }
            set
            {
                if (_description != value)
                {
                    _description = value;
                    RaisePropertyChanged(nameof(Description));
                }
            }
        }
        public string ProjectName
        {
            get
            {
                return _projectName;
            }
            set
            {
                if (_projectName != value)
                {
                    _projectName = value;
                    RaisePropertyChanged(nameof(ProjectName));
                }
            }
        }
        public string PortfolioName
        {
            get
            {
                return _portfolioName;
            }
            set
            {
                if (_portfolioName != value)
                {
                    _portfolioName = value;
                    RaisePropertyChanged(nameof(PortfolioName));
                }
            }
        }
        /// <summary>
        /// Derived from _finishDate: unchecked color while there is no finish date, checked color
        /// once there is one.
        /// </summary>
        public Color FinishCheckBoxColor
        {
            get
            {
                return _finishDate == null ? MainColors.UncheckColor : MainColors.CheckColor;
            }
        }
        public DateTime? FinishDate
        {
            get
            {
                return _finishDate;
            }

            set
            {
                if (_finishDate != value)
                {
                    _finishDate = value;
                    RaisePropertyChanged(nameof(FinishDate));
                    // The checkbox color is computed from _finishDate, so bindings to it are told
                    // of the change here as well.
                    RaisePropertyChanged(nameof(FinishCheckBoxColor));
                }
            }
        }
        public bool IsAcceptOrRejectVisible
        {
            get
            {
                return _isAcceptOrRejectVisible;
            }
            set
            {
                if (_isAcceptOrRejectVisible != value)
                {
                    _isAcceptOrRejectVisible = value;
                    RaisePropertyChanged(nameof(IsAcceptOrRejectVisible));
                }
            }
        }
        public bool? IsAssignedTask { get; set; }
        public bool? IsTheLast { get; set; }
        /// <summary>
        /// The four Is…FilterResult flags are set from outside for each filter and combined by
        /// IsResultOfFilter and its helpers.
        /// </summary>
        public bool IsColorFilterResult { get; set; }
        public bool IsDateFilterResult { get; set; }
        public bool IsFinishCheckBoxVisible
        {
            get
            {
                return _isFinishCheckBoxVisible;
            }
            private set
            {
                if (_isFinishCheckBoxVisible != value)
                {
                    _isFinishCheckBoxVisible = value;
                    RaisePropertyChanged(nameof(IsFinishCheckBoxVisible));
                }
            }
        }
        public bool IsNotificationIndicatorVisible
        {
            get
            {
                return _isNotificationIndicatorVisible;
            }

            set
            {
                if (_isNotificationIndicatorVisible != value)
                {
                    _isNotificationIndicatorVisible = value;
                    RaisePropertyChanged(nameof(IsNotificationIndicatorVisible));
                }
            }
        }
        public bool IsPersonalCheckVisible
        {
            get
            {
                return _isPersonalCheckVisible;
            }
            set
            {
                if (_isPersonalCheckVisible != value)
                {
                    _isPersonalCheckVisible = value;
                    RaisePropertyChanged(nameof(IsPersonalCheckVisible));
                }
            }
        }
        public bool IsCollaboratorInitialsVisible
        {
            get
            {
                return _isCollaboratorInitialsVisible;
            }
            set
            {
                if (_isCollaboratorInitialsVisible != value)
                {
                    _isCollaboratorInitialsVisible = value;
                    RaisePropertyChanged(nameof(IsCollaboratorInitialsVisible));
                }
            }
        }
        public bool IsRecurrenceIconVisible
        {
            get
            {
                return _isRecurrenceIconVisible;
            }
            set
            {
                if (_isRecurrenceIconVisible != value)
                {
                    _isRecurrenceIconVisible = value;
                    RaisePropertyChanged(nameof(IsRecurrenceIconVisible));
                }
            }
        }
        public bool IsResponsableFilterResult { get; set; }
        public bool IsReminderVisible
        {
            get
            {
                return _isReminderVisible;
            }
            set
            {
                if (_isReminderVisible != value)
                {
                    _isReminderVisible = value;
                    RaisePropertyChanged(nameof(IsReminderVisible));
                }
            }
        }
        public bool IsResendVisible
        {
            get
            {
                return _isResendVisible;
            }
            set
            {
                if (_isResendVisible != value)
                {
                    _isResendVisible = value;
                    RaisePropertyChanged(nameof(IsResendVisible));
                }
            }
        }
        public bool IsSearchFilterResult { get; set; }
        /// <summary>
        /// True when ResponsableId differs from UserConfigurations.Id; ResponsableId must be
        /// non-null, since Equals is called on it.
        /// </summary>
        public bool IsUserFullNameVisible
        {
            get => !ResponsableId.Equals(UserConfigurations.Id);
        }
        public bool IsVisible
        {
            get
            {
                return _isVisible;
            }
            set
            {
                if(_isVisible != value)
                {
                    _isVisible = value;
                    RaisePropertyChanged(nameof(IsVisible));
                }
            }
        }
        /// <summary>
        /// False while VisibleDate is null or empty, e.g. for a Blue pending task with no start
        /// date.
        /// </summary>
        public bool IsVisibleDateNoEmpty
        {
            get => !String.IsNullOrEmpty(VisibleDate);
        }
        public string PortfolioId { get; set; }
        public string ProjectId { get; set; }
        public string ProjectIdAfterAccepting { get; set; }
        public string RecurrenceToTaskId { get; set; }
        public Recurrence Recurrence
        {
            get
            {
                return _recurrence;
            }
            set
            {
                if(_recurrence != value)
                {
                    _recurrence = value;
                    RaisePropertyChanged(nameof(Recurrence));
                }
            }
        }
        public DateTime? RecurrenceTime
        {
            get
            {
                return _recurrenceTime;
            }
            set
            {
                if (_recurrenceTime != value)
                {
                    _recurrenceTime = value;
                    RaisePropertyChanged(nameof(RecurrenceTime));
                }
            }
        }
        public DateTime? ReminderTime
        {
            get
            {
                return _reminderTime;
            }
            set
            {
                if (_reminderTime != value)
                {
                    _reminderTime = value;
                    RaisePropertyChanged(nameof(ReminderTime));
                }
            }
        }
        public string ResponsableId { get; set; }
        public DateTime? StartDate
        {
            get
            {
                return _startDate;
            }
            set
            {
                if(_startDate != value)
                {
                    _startDate = value;
                    RaisePropertyChanged(nameof(StartDate));
                }
            }
        }
        public string SubtasksCount
        {
            get
            {
                return _subtaskCount;
            }
            set
            {
                if (_subtaskCount != value)
                {
                    _subtaskCount = value;
                    RaisePropertyChanged(nameof(SubtasksCount));
                }
            }
        }
        /// <summary>
        /// Plain property: GenerateCalculatedProperties assigns the computed color here, and no
        /// change is raised when it moves.
        /// </summary>
        public TaskColor TaskColor { get; set; }
        public string Title
        {
            get
            {
                return _title;
            }
            set
            {
                if (_title != value)
                {
                    _title = value;
                    RaisePropertyChanged(nameof(Title));
                }
            }
        }
        public string UserIcon { get; set; }
        public string UserFullName
        {
            get
            {
                return _userFullName;
            }
            set
            {
                if (_userFullName != value)
                {
                    _userFullName = value;
                    RaisePropertyChanged(nameof(UserFullName));
                }
            }
        }
        public string VisibleDate { get; private set; }
        public string VisibleDateIcon { get; private set; }


        /// <summary>
        /// Leaves every field at its default, so ResponsableId has to be set before
        /// DefineButtonVisibility or IsUserFullNameVisible is used.
        /// </summary>
        public TaskDTO() { }

        /// <summary>
        /// Copies the response into this object; base(task.Id) reads the id first, so task must not
        /// be null.
        /// </summary>
        public TaskDTO(GetTaskResponse task, string portfolioId, string projectId, string portfolioName, string projectName) : base(task.Id)
        {
            // Lookup table for RecurrenceTypeId: each entry pairs a fixed id with the description
            // of a TaskRecurrence value, and only Id is compared.
            _recurrenceType = new Collection<Recurrence>
            {
                //Once
                new Recurrence
                {
                    Id = "{cee63583-86dd-4996-92b1-d2e13f79252a}",
                    Name = TaskRecurrence.Nothing.GetDescription()
                },

                //Daily
                new Recurrence
                {
                    Id = "{e3d0eb40-0f05-406d-9812-bf44491d2f36}",
                    Name = TaskRecurrence.Daily.GetDescription()
                },

                //Monthly
                new Recurrence
                {
                    Id = "{1fb72e0b-a8b6-421a-8b37-5d4e1489f64a}",
                    Name = TaskRecurrence.Monthly.GetDescription()
                },

                //Weekly
                new Recurrence
                {
                    Id = "{ea1bec04-8830-4ef6-9890-5d57c3783703}",
                    Name = TaskRecurrence.Weekly.GetDescription()
                },

                //Yearly
                new Recurrence
                {
                    Id = "{03d921d0-dd2b-4f83-839b-af1125865c6f}",
                    Name = TaskRecurrence.Annually.GetDescription()
                }
            };

            // Timestamps from the response are shifted to local time; nullable ones stay null
            // through the ?. operator.
            Created = task.Created.ToLocalTime();
            CreatorId = task.CreatorId;
            Deadline = task.Deadline?.ToLocalTime();
            Description = task.Description;
            FinishDate = task.FinishDate?.ToLocalTime();
            IsAssignedTask = task.IsAssignedTask;
            // The icon shows for any RecurrenceTypeId other than this one literal, including a
            // null or empty id, since null == literal is false.
            IsRecurrenceIconVisible = !(task.RecurrenceTypeId == "{e92f475c-a9ef-4e13-847b-fef32884f139}");
            IsReminderVisible = task.Reminder != null;
            IsTheLast = task.IsTheLast;
            PortfolioId = portfolioId;
            PortfolioName = portfolioName;
            ProjectId = projectId;
            ProjectName = projectName;
            RecurrenceTime = task.RepeatUntil?.ToLocalTime();
            // A null or empty id gives null, and an id not in the table also gives null through
            // FirstOrDefault. string.Equals is ordinal and case-sensitive, so braces and letter
            // case must match exactly.
            Recurrence = 
                String.IsNullOrEmpty(task.RecurrenceTypeId) ? null : _recurrenceType.FirstOrDefault(e => e.Id.Equals(task.RecurrenceTypeId));
            RecurrenceToTaskId = task.RecurrenceToTaskId;
            ReminderTime = task.Reminder?.ToLocalTime();
            ResponsableId = task.ResponsableId;
            StartDate = task.StartDate?.ToLocalTime();
            Title = task.Title;
            // The counts become capped strings first; the last two calls need the dates and
            // ResponsableId assigned above.
            EvaluateCommentsCount(task.CommentsCount);
            EvaluateSubtasksCount(task.SubtasksCount);
            GenerateCalculatedProperties();
            DefineButtonVisibility();
        }


        /// <summary>
        /// MemberwiseClone makes a shallow copy: the clone shares _recurrence, _recurrenceType and
        /// other reference fields with the original, while value fields such as dates and flags are
        /// copied.
        /// </summary>
        public TaskDTO Clone()
        {
            return MemberwiseClone() as TaskDTO;
        }

        /// <summary>
        /// Sets exactly one of IsPersonalCheckVisible and IsCollaboratorInitialsVisible to true by
        /// comparing ResponsableId with UserConfigurations.Id.
        /// </summary>
        public void DefineButtonVisibility()
        {
            if (ResponsableId.Equals(UserConfigurations.Id))
            {
                IsPersonalCheckVisible = true;
                IsCollaboratorInitialsVisible = false;
            }
            else
            {
                IsCollaboratorInitialsVisible = true;
                IsPersonalCheckVisible = false;
            }
        }

        /// <summary>
        /// Counts above 99 become "+99": 150 gives "+99", 99 gives "99" and 0 gives "0".
        /// </summary>
        public void EvaluateCommentsCount(int commentsCount)
        {
            CommentsCount = commentsCount > 99 ? "+99" : commentsCount.ToString();
        }

        /// <summary>
        /// Same cap for subtasks: 100 gives "+99" and 7 gives "7".
        /// </summary>
        public void EvaluateSubtasksCount(int subtaskCount)
        {
            SubtasksCount = subtaskCount > 99 ? "+99" : subtaskCount.ToString();
        }

        /// <summary>
        /// Recomputes TaskColor and a day count from Created, start date, deadline and finish date,
        /// using the current time while the task is unfinished. It then fills the day description
        /// and the pending or finished date fields.
        /// </summary>
        public void GenerateCalculatedProperties()
        {
            // The tuple assignment writes TaskColor directly; days only feeds GetDaysDescription.
            int days;
            (TaskColor, days) = TaskHelpers.GetColorAndDays(Created, _startDate, _deadline, _finishDate ?? DateTime.Now);

            DaysDescription = TaskHelpers.GetDaysDescription(days, TaskColor, 
                _finishDate == null ? TaskStatus.Pending : TaskStatus.Finished);

            // The date shown and its icon depend on whether a finish date exists.
            if (_finishDate == null)
                DefinePendingTaskProperties();
            else
                DefineFinishedTaskProperties();
        }

        /// <summary>
        /// Keeps the task visible only if every applied filter has its Is…FilterResult true;
        /// filters not applied are ignored. Example: with color and search applied the count is 2,
        /// so IsResultOfTwoFilters returns IsColorFilterResult &amp;&amp; IsSearchFilterResult.
        /// </summary>
        public bool IsResultOfFilter(bool isColorFilterApplied, bool isDateFilterApplied, 
            bool isResponsableFilterApplied, bool isSearchFilterApplied)
        {
            int numberFiltersApplied = 0;
            numberFiltersApplied += isColorFilterApplied ? 1 : 0;
            numberFiltersApplied += isDateFilterApplied ? 1 : 0;
            numberFiltersApplied += isResponsableFilterApplied ? 1 : 0;
            numberFiltersApplied += isSearchFilterApplied ? 1 : 0;

            bool shouldShowTaskByFilter = true;

            // With no filter applied, every task is shown.
            if (numberFiltersApplied.Equals(0))
                return shouldShowTaskByFilter;

            if (numberFiltersApplied.Equals(4))
            {
                shouldShowTaskByFilter =
                    IsColorFilterResult && IsDateFilterResult && IsResponsableFilterResult && IsSearchFilterResult;

                return shouldShowTaskByFilter;
            }

            if (numberFiltersApplied.Equals(3))
            {
                shouldShowTaskByFilter = IsResultOfThreeFilters(isColorFilterApplied, isDateFilterApplied,
                    isResponsableFilterApplied, isSearchFilterApplied);

                return shouldShowTaskByFilter;
            }

            if (numberFiltersApplied.Equals(2))
            {
                shouldShowTaskByFilter = IsResultOfTwoFilters(isColorFilterApplied, isDateFilterApplied,
                    isResponsableFilterApplied, isSearchFilterApplied);

                return shouldShowTaskByFilter;
            }

            // Exactly one filter remains; the search flag isn't passed because IsResultOfOneFilter
            // falls back to the search result when the other three are off.
            shouldShowTaskByFilter = IsResultOfOneFilter(isColorFilterApplied, isDateFilterApplied,
                isResponsableFilterApplied);
            
            return shouldShowTaskByFilter;
        }


        /// <summary>
        /// Called from GenerateCalculatedProperties only when _finishDate is non-null, which the
        /// .Value read requires.
        /// </summary>
        void DefineFinishedTaskProperties()
        {
            DaysDescriptionIcon = TaskIcons.CheckDateIcon;
            VisibleDate = _finishDate.Value.ToString("yyyy-MM-dd");
            // A finished task shows its finish date, with the late icon for Red, the no-scheduling
            // icon for Finish and the remaining-days icon for any other color.
            VisibleDateIcon = TaskColor == TaskColor.Red ? TaskIcons.DaysLateIcon : (TaskColor == TaskColor.Finish ? TaskIcons.NoSchedulingIcon : TaskIcons.RestDaysIcon);
        }

        /// <summary>
        /// For a Finish color only DaysDescriptionIcon is set, so VisibleDate and VisibleDateIcon
        /// keep what they held (null on a new object). Blue shows the start date and every other
        /// color shows the deadline.
        /// </summary>
        void DefinePendingTaskProperties()
        {
            if (TaskColor.Equals(TaskColor.Finish))
                DaysDescriptionIcon = TaskIcons.NoSchedulingIcon;
            else
                if (TaskColor.Equals(TaskColor.Blue))
                {
                    VisibleDateIcon = TaskIcons.StartDateIcon; 
                    DaysDescriptionIcon = TaskIcons.RestDaysIcon;
                    // A task with neither date is Blue too: it shows no date.
                    VisibleDate = _startDate?.ToString("yyyy-MM-dd");
                }
                else
                {
                    VisibleDateIcon = TaskIcons.EndDateIcon;
                    // A Gray task (not started yet) may have no deadline: it shows no date.
                    VisibleDate = _deadline?.ToString("yyyy-MM-dd");
                    // Among non-Blue colors, Red marks late days; the others show remaining days.
                    DaysDescriptionIcon = TaskColor.Equals(TaskColor.Red) ? TaskIcons.DaysLateIcon : TaskIcons.RestDaysIcon;
                }
        }

        /// <summary>
        /// Used when exactly one filter is applied; checks color, then date, then responsable, and
        /// otherwise returns the search result.
        /// </summary>
        bool IsResultOfOneFilter(bool isColorFilterApplied, bool isDateFilterApplied, bool isResponsableFilterApplied) 
        {
            if (isColorFilterApplied)
                return IsColorFilterResult;

            if (isDateFilterApplied)
                return IsDateFilterResult;

            if (isResponsableFilterApplied)
                return IsResponsableFilterResult;

            return IsSearchFilterResult;
        }

        /// <summary>
        /// Called with exactly three flags on; the first three branches cover every trio that
        /// includes color, so reaching the last line means color is the one left out.
        /// </summary>
        bool IsResultOfThreeFilters(bool isColorFilterApplied, bool isDateFilterApplied,
            bool isResponsableFilterApplied, bool isSearchFilterApplied)
        {
            if (isColorFilterApplied & isDateFilterApplied & isResponsableFilterApplied)
                return IsColorFilterResult && IsDateFilterResult && IsResponsableFilterResult;

            if (isColorFilterApplied & isDateFilterApplied & isSearchFilterApplied)
                return IsColorFilterResult && IsDateFilterResult && IsSearchFilterResult;

            if (isColorFilterApplied & isResponsableFilterApplied & isSearchFilterApplied)
                return IsColorFilterResult && IsResponsableFilterResult && IsSearchFilterResult;

            return IsDateFilterResult && IsResponsableFilterResult && IsSearchFilterResult;
        }

        /// <summary>
        /// Called with exactly two flags on; the six pairs are tried in order, and the final return
        /// is the only pair left, responsable with search.
        /// </summary>
        bool IsResultOfTwoFilters(bool isColorFilterApplied, bool isDateFilterApplied,
            bool isResponsableFilterApplied, bool isSearchFilterApplied)
        {
            if (isColorFilterApplied & isDateFilterApplied)
                return IsColorFilterResult && IsDateFilterResult;

            if (isColorFilterApplied & isResponsableFilterApplied)
                return IsColorFilterResult && IsResponsableFilterResult;

            if (isColorFilterApplied & isSearchFilterApplied)
                return IsColorFilterResult && IsSearchFilterResult;

            if (isDateFilterApplied & isResponsableFilterApplied)
                return IsDateFilterResult && IsResponsableFilterResult;

            if (isDateFilterApplied & isSearchFilterApplied)
                return IsDateFilterResult && IsSearchFilterResult;

            return IsResponsableFilterResult && IsSearchFilterResult;
        }
    }
}
