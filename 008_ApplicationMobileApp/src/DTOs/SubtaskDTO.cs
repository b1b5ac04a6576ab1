/*
 * Binds one subtask to the UI: dates from a GetSubtaskResponse are converted to local time, and
 * setting a date also updates its display text, text color and selected flag so views bind to
 * those. Both constructors run InitializeCommands and then InitializeProperties before any data is
 * copied, so commands exist and placeholder texts are in place when the date setters later
 * overwrite them. FinishDate drives the computed IsFinished and FinishCheckBoxColor, and
 * IsContentVisible drives ArrowIcon; each of those setters raises notifications for its
 * dependants. Paired setter methods keep each activity indicator and its button text showing
 * opposite states.
 */
using Application.MobileApp.Configurations;
using Application.Platform.Colors;
using Application.Shared.SubtaskResponses;
using Prism.Commands;
using Prism.Mvvm;
using System;
using System.Drawing;
using Application.Platform.Extensions;
using Application.MobileApp.Icons;

namespace Application.MobileApp.DTOs
{
    public class SubtaskDTO : BaseDTO
    {
        #region Constructors

        /// <summary>
        /// Without a response, dates stay null and the placeholder texts stand; ArrowIcon stays
        /// null until IsContentVisible is first assigned.
        /// </summary>
        public SubtaskDTO()
        {
            InitializeCommands();
            InitializeProperties();
        }

        /// <summary>
        /// Assumes subtask is not null, since its Id is read for the base constructor before
        /// anything else runs.
        /// </summary>
        public SubtaskDTO(GetSubtaskResponse subtask) : base(subtask.Id)
        {
            InitializeCommands();
            InitializeProperties();

            // Start date and deadline are truncated to the local calendar day, while Created and
            // FinishDate keep their time of day.
            Created = subtask.Created.ToLocalTime();
            Deadline = subtask.Deadline?.ToLocalTime().Date;
            Description = subtask.Description;
            FinishDate = subtask.FinishDate?.ToLocalTime();
            // The field already defaults to false, but assigning it still runs the setter, which
            // sets ArrowIcon to the right-pointing icon.
            IsContentVisible = false;
            StartDate = subtask.StartDate?.ToLocalTime().Date;
            Title = subtask.Title;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Re-announces FinishCheckBoxColor without changing any state, so bound views read the
        /// color again.
        /// </summary>
        public void Refresh()
        {
            RaisePropertyChanged(nameof(FinishCheckBoxColor));
        }

        /// <summary>
        /// Shows the spinner and hides the button text together, or the reverse; passing true gives
        /// indicator visible and text hidden.
        /// </summary>
        public void SetPrincipalActivityIndicatorVisibility(bool isVisible)
        {
            IsPrincipalActivityIndicatorVisible = isVisible;
            IsPrincipalButtonTextVisible = !isVisible;
        }

        public void SetSecondaryActivityIndicatorVisibility(bool isVisible)
        {
            IsSecondaryActivityIndicatorVisible = isVisible;
            IsSecondaryButtonTextVisible = !isVisible;
        }

        /// <summary>
        /// Assigning null goes through the Deadline setter, which restores the placeholder text,
        /// the secondary color and the unselected flag.
        /// </summary>
        private void CleanDeadline()
        {
            Deadline = null;
        }

        /// <summary>
        /// Same as CleanDeadline, but for the start date.
        /// </summary>
        private void CleanStartDate()
        {
            StartDate = null;
        }

        /// <summary>
        /// Toggles between collapsed and expanded; each toggle also swaps ArrowIcon through the
        /// IsContentVisible setter.
        /// </summary>
        private void Expand()
        {
            IsContentVisible = !IsContentVisible;
        }

        /// <summary>
        /// Must run before the instance reaches a view, since the command properties are null until
        /// here; both constructors call it first.
        /// </summary>
        private void InitializeCommands()
        {
            CleanDeadlineCommand = new DelegateCommand(CleanDeadline);
            CleanStartDateCommand = new DelegateCommand(CleanStartDate);
            ExpandCommand = new DelegateCommand(Expand);
        }

        /// <summary>
        /// Sets the null-date state directly: the Deadline and StartDate setters act only on a
        /// change, and assigning null to a date that is already null would not reach their
        /// branches.
        /// </summary>
        private void InitializeProperties()
        {
            DeadlineText = "Fecha límite";
            DeadlineTextColor = TextColors.SecondaryTextColor;
            IsPrincipalButtonTextVisible = true;
            IsSecondaryButtonTextVisible = true;
            StartDateText = "Fecha de inicio";
            StartDateTextColor = TextColors.SecondaryTextColor;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Set only by the IsContentVisible setter, which also raises its change notification.
        /// </summary>
        public string ArrowIcon { get; private set; }

        /// <summary>
        /// Plain property without change notification; the response constructor stores it in local
        /// time.
        /// </summary>
        public DateTime Created { get; set; }

        private DateTime? _deadline;

        public DateTime? Deadline
        {
            get
            {
                return _deadline;
            }

            set
            {
                // Text, color and flag are updated only when the date really changes; assigning
                // the current value again does nothing.
                if (_deadline != value)
                {
                    _deadline = value;
                    RaisePropertyChanged(nameof(Deadline));

                    // Null restores the same placeholder state that InitializeProperties sets.
                    if (value == null)
                    {
                        IsDeadlineSelected = false;
                        DeadlineText = "Fecha límite";
                        DeadlineTextColor = TextColors.SecondaryTextColor;
                    }
                    else
                    {
                        IsDeadlineSelected = true;
                        // Formats with weekday and month names from the current culture and
                        // literal 'de' separators, then passes the result through
                        // FirstCharToUpper.
                        DeadlineText = value.Value.ToString("dddd dd 'de' MMMM 'de' yyyy").FirstCharToUpper();
                        DeadlineTextColor = TextColors.PrimaryTextColor;
                    }
                }
            }
        }

        private string _deadlineText;

        public string DeadlineText
        {
            get
            {
                return _deadlineText;
            }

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
        /// Switches between the secondary color for the placeholder and the primary color once a
        /// date is chosen.
        /// </summary>
        private Color _deadlineTextColor;

        public Color DeadlineTextColor
        {
            get
            {
                return _deadlineTextColor;
            }

            set
            {
                if (_deadlineTextColor != value)
                {
                    _deadlineTextColor = value;
                    RaisePropertyChanged(nameof(DeadlineTextColor));
                }
            }
        }

        private string _description;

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

        /// <summary>
        /// Computed from _finishDate, so it has no setter; the FinishDate setter and Refresh raise
        /// its notification.
        /// </summary>
        public Color FinishCheckBoxColor
        {
            get
            {
                return _finishDate.HasValue ? MainColors.CheckColor : MainColors.UncheckColor;
            }
        }

        private DateTime? _finishDate;

        /// <summary>
        /// Completion moment in local time; null means the subtask is not finished.
        /// </summary>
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
                    // FinishDateText follows the date and becomes null when the date is cleared.
                    FinishDateText = value?.ToString("dddd dd 'de' MMMM 'de' yyyy");
                    // IsFinished and FinishCheckBoxColor are computed from _finishDate, so they
                    // are announced here after the field changes.
                    RaisePropertyChanged(nameof(IsFinished));
                    RaisePropertyChanged(nameof(FinishCheckBoxColor));
                }
            }
        }

        private string _finishDateText;

        public string FinishDateText
        {
            get
            {
                return _finishDateText;
            }

            set
            {
                if (_finishDateText != value)
                {
                    _finishDateText = value;
                    RaisePropertyChanged(nameof(FinishDateText));
                }
            }
        }

        private bool _isContentVisible;

        public bool IsContentVisible
        {
            get
            {
                return _isContentVisible;
            }

            set
            {
                if (_isContentVisible != value)
                {
                    _isContentVisible = value;
                    RaisePropertyChanged(nameof(IsContentVisible));
                }

                // Runs on every assignment, even with an unchanged value, so ArrowIcon is always
                // resynced: down when expanded, right when collapsed.
                ArrowIcon = value ? MainIcons.DownArrowIcon : MainIcons.RightArrowIcon;
                RaisePropertyChanged(nameof(ArrowIcon));
            }
        }

        /// <summary>
        /// True exactly when a finish date is present.
        /// </summary>
        public bool IsFinished =>
            _finishDate.HasValue;

        /// <summary>
        /// Kept in step with Deadline by its setter; true whenever a deadline is set.
        /// </summary>
        private bool _isDeadlineSelected;

        public bool IsDeadlineSelected
        {
            get
            {
                return _isDeadlineSelected;
            }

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
        /// Set in pairs with IsPrincipalButtonTextVisible through
        /// SetPrincipalActivityIndicatorVisibility.
        /// </summary>
        private bool _isPrincipalActivityIndicatorVisible;

        public bool IsPrincipalActivityIndicatorVisible
        {
            get
            {
                return _isPrincipalActivityIndicatorVisible;
            }

            set
            {
                if (_isPrincipalActivityIndicatorVisible != value)
                {
                    _isPrincipalActivityIndicatorVisible = value;
                    RaisePropertyChanged(nameof(IsPrincipalActivityIndicatorVisible));
                }
            }
        }

        /// <summary>
        /// Starts true in InitializeProperties so the button text shows before any indicator is
        /// requested.
        /// </summary>
        private bool _isPrincipalButtonTextVisible;

        public bool IsPrincipalButtonTextVisible
        {
            get
            {
                return _isPrincipalButtonTextVisible;
            }

            set
            {
                if (_isPrincipalButtonTextVisible != value)
                {
                    _isPrincipalButtonTextVisible = value;
                    RaisePropertyChanged(nameof(IsPrincipalButtonTextVisible));
                }
            }
        }

        private bool _isSecondaryActivityIndicatorVisible;

        public bool IsSecondaryActivityIndicatorVisible
        {
            get
            {
                return _isSecondaryActivityIndicatorVisible;
            }

            set
            {
                if (_isSecondaryActivityIndicatorVisible != value)
                {
                    _isSecondaryActivityIndicatorVisible = value;
                    RaisePropertyChanged(nameof(IsSecondaryActivityIndicatorVisible));
                }
            }
        }

        /// <summary>
        /// Also starts true; SetSecondaryActivityIndicatorVisibility sets it opposite to the
        /// secondary indicator.
        /// </summary>
        private bool _isSecondaryButtonTextVisible;

        public bool IsSecondaryButtonTextVisible
        {
            get
            {
                return _isSecondaryButtonTextVisible;
            }

            set
            {
                if (_isSecondaryButtonTextVisible != value)
                {
                    _isSecondaryButtonTextVisible = value;
                    RaisePropertyChanged(nameof(IsSecondaryButtonTextVisible));
                }
            }
        }

        /// <summary>
        /// Kept in step with StartDate by its setter.
        /// </summary>
        private bool _isStartDateSelected;

        public bool IsStartDateSelected
        {
            get
            {
                return _isStartDateSelected;
            }

            set
            {
                if (_isStartDateSelected != value)
                {
                    _isStartDateSelected = value;
                    RaisePropertyChanged(nameof(IsStartDateSelected));
                }
            }
        }

        private DateTime? _startDate;

        public DateTime? StartDate
        {
            get
            {
                return _startDate;
            }

            set
            {
                if (_startDate != value)
                {
                    _startDate = value;
                    RaisePropertyChanged(nameof(StartDate));

                    // Mirrors the Deadline setter's branches, for the start date.
                    if (value == null)
                    {
                        IsStartDateSelected = false;
                        StartDateText = "Fecha de inicio";
                        StartDateTextColor = TextColors.SecondaryTextColor;
                    }
                    else
                    {
                        IsStartDateSelected = true;
                        // Same long pattern and FirstCharToUpper call as the deadline text.
                        StartDateText = value.Value.ToString("dddd dd 'de' MMMM 'de' yyyy").FirstCharToUpper();
                        StartDateTextColor = TextColors.PrimaryTextColor;
                    }
                }
            }
        }

        private string _startDateText;

        public string StartDateText
        {
            get
            {
                return _startDateText;
            }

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
        /// Starts at the secondary color; the StartDate setter switches it to the primary color
        /// when a date is set.
        /// </summary>
        private Color _startDateTextColor;

        public Color StartDateTextColor
        {
            get
            {
                return _startDateTextColor;
            }

            set
            {
                if (_startDateTextColor != value)
                {
                    _startDateTextColor = value;
                    RaisePropertyChanged(nameof(StartDateTextColor));
                }
            }
        }

        private string _title;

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

        #endregion

        #region Commands

        /// <summary>
        /// Created by InitializeCommands; the private setters keep views from replacing them.
        /// </summary>
        public DelegateCommand CleanDeadlineCommand { get; private set; }
        public DelegateCommand CleanStartDateCommand { get; private set; }
        public DelegateCommand ExpandCommand { get; private set; }

        #endregion
    }
}
