/*
 * Carries one day of work time: the date and the adjacent days, header and label texts, daily and
 * travel-time totals as TimeSpans, and the validation state. It also holds the day's work items,
 * expenses, projects, absences, departments and tasks, plus many feature flags. Only [DataMember]
 * properties are serialized. The TimeSpan *Text properties lack that attribute and format their
 * span through DataObjectsHelper on each read, and ExpenseTotalText is likewise derived from
 * ExpenseTotal and CurrencyPattern. The constructor presets the collections and a synchronization
 * interval so the server can fill the response piece by piece.
 */
using System;
using System.Runtime.Serialization;

namespace WelvaVan.DataObjects.Business
{
    [DataContract]
    public class WorkTimeByDayResponse : ResponseBase
    {
        /// <summary>
        /// Every collection except TeamEmployeesSuccess gets an empty list here, so code filling
        /// the response can add without null checks. TeamEmployeesSuccess stays null until it is
        /// assigned.
        /// </summary>
        public WorkTimeByDayResponse()
        {
            this.WorkTimeItems = new System.Collections.Generic.List<Containers.WorkTimeItemContainer>();
            this.Expenses = new System.Collections.Generic.List<Containers.ExpenseContainer>();
            this.Projects = new System.Collections.Generic.List<Containers.ProjectContainer>();
            this.Absences = new System.Collections.Generic.List<Containers.AbsenceContainer>();
            this.Departments = new System.Collections.Generic.List<Containers.DepartmentContainer>();
            this.ProjectTasks = new System.Collections.Generic.List<Containers.ProjectTaskContainer>();
            this.DisplayListCells = new System.Collections.Generic.List<Containers.DisplayListCellContainer>();
            this.EmployeesForEntries = new System.Collections.Generic.List<Containers.EmployeeContainer>();
            this.BonusDefinitions = new System.Collections.Generic.List<Containers.BonusDefinitionContainer>();

            this.StatesBgColor = new System.Collections.Generic.List<string>();
            this.StatesPictures = new System.Collections.Generic.List<int>();

            // Default synchronization interval of 300 seconds, i.e. five minutes, kept unless the
            // server sets another. SynchronizationInSecondsError gets no default and starts at 0.
            this.SynchronizationInSeconds = 300;
            this.TimerStopActions = new System.Collections.Generic.List<string>();
        }

        /// <summary>
        /// Year, Month and Day echo the day as separate integers. NextDay and PreviousDay hold the
        /// adjacent dates as full DateTime values, each with its own label text.
        /// </summary>
        [DataMember]
        public int Year { get; set; }

        [DataMember]
        public int Month { get; set; }

        [DataMember]
        public int Day { get; set; }

        [DataMember]
        public DateTime NextDay { get; set; }

        [DataMember]
        public DateTime PreviousDay { get; set; }

        [DataMember]
        public string ShowNextDayText { get; set; }

        [DataMember]
        public string ShowPreviousDayText { get; set; }

        [DataMember]
        public string Title { get; set; }

        [DataMember]
        public string Subtitle { get; set; }

        [DataMember]
        public string LabelSummary { get; set; }

        [DataMember]
        public string CurrencyPattern { get; set; }

        [DataMember]
        public string ExpenseSummary { get; set; }

        [DataMember]
        public decimal ExpenseTotal { get; set; }

        /// <summary>
        /// Read-only and recomputed from ExpenseTotal and CurrencyPattern on every read, so it
        /// holds no state of its own and cannot drift from the total.
        /// </summary>
        [DataMember]
        public string ExpenseTotalText
        {
            get
            {
                // A null or empty pattern returns the amount text from
                // DataObjectsHelper.FormatAmount with nothing around it.
                if (String.IsNullOrEmpty(this.CurrencyPattern))
                {
                    return DataObjectsHelper.FormatAmount(this.ExpenseTotal);
                }
                else
                {
                    // Otherwise the pattern is a composite format string whose {0} receives the
                    // amount text. For example, "{0} EUR" gives that text followed by " EUR", and
                    // a pattern without {0} drops the amount.
                    return String.Format(this.CurrencyPattern, DataObjectsHelper.FormatAmount(this.ExpenseTotal));
                }
            }
        }

        [DataMember]
        public string ProjectLabel { get; set; }

        [DataMember]
        public int TimeMinutePrecision { get; set; }

        [DataMember]
        public bool CanSelectBreak { get; set; }

        [DataMember]
        public bool NoProjectManagement { get; set; }

        [DataMember]
        public bool FreeProjectSelection { get; set; }

        [DataMember]
        public bool EmptyProjectSelectionAllowed { get; set; }

        [DataMember]
        public TimeSpan StartDayDefault { get; set; }

        /// <summary>
        /// Display details on time which must be worked
        /// </summary>
        [DataMember]
        public TimeSpan DayEffectiveTotalTime { get; set; }
        /// <summary>
        /// Has no [DataMember], like every TimeSpan-backed *Text property here, so it is not
        /// serialized. It formats DayEffectiveTotalTime on each read and so always reflects the
        /// current value.
        /// </summary>
        public string DayEffectiveTotalTimeText
        {
            get { return DataObjectsHelper.FormatTimeSpan(this.DayEffectiveTotalTime); }
        }

        [DataMember]
        public TimeSpan DayExpectedTotalTime { get; set; }
        public string DayExpectedTotalTimeText
        {
            get { return DataObjectsHelper.FormatTimeSpan(this.DayExpectedTotalTime); }
        }

        [DataMember]
        public TimeSpan DayMaximalTotalTime { get; set; }
        public string DayMaximalTotalTimeText
        {
            get { return DataObjectsHelper.FormatTimeSpan(this.DayMaximalTotalTime); }
        }
        
        /// <summary>
        /// Validation & validation context
        /// </summary>
        [DataMember]
        public int ValidationState { get; set; }

        /// <summary>
        /// IsVerifiedAndLocked, IsValidationRejected and CanRevalidate are separate flags; nothing
        /// in this class keeps them consistent with ValidationState or with one another.
        /// </summary>
        [DataMember]
        public bool IsVerifiedAndLocked { get; set; }

        [DataMember]
        public bool IsValidationRejected { get; set; }

        [DataMember]
        public bool CanRevalidate { get; set; }

        /// <summary>
        /// StatesBgColor holds strings and StatesPictures holds integers. Both start empty, and no
        /// link between their lengths is kept here.
        /// </summary>
        [DataMember]
        public System.Collections.Generic.IList<string> StatesBgColor { get; set; }

        [DataMember]
        public System.Collections.Generic.IList<int> StatesPictures { get; set; }

        [DataMember]
        public string ValidationRemark { get; set; }

        [DataMember]
        public System.Collections.Generic.IList<Containers.WorkTimeItemContainer> WorkTimeItems { get; set; }

        /// <summary>
        /// A single item rather than a list, and not set by the constructor, so it is null unless
        /// the server assigns one.
        /// </summary>
        [DataMember]
        public Containers.WorkTimeItemContainer WorkTimeInTimer { get; set; }

        [DataMember]
        public System.Collections.Generic.IList<Containers.ExpenseContainer> Expenses { get; set; }

        [DataMember]
        public System.Collections.Generic.IList<Containers.ProjectContainer> Projects { get; set; }

        [DataMember]
        public System.Collections.Generic.IList<Containers.AbsenceContainer> Absences { get; set; }

        [DataMember]
        public System.Collections.Generic.IList<Containers.DisplayListCellContainer> DisplayListCells { get; set; }

        /// <summary>
        /// NewEventDefaultStartTime and NewEventDefaultEndTime are independent TimeSpans; no rule
        /// here keeps the end after the start.
        /// </summary>
        [DataMember]
        public TimeSpan NewEventDefaultStartTime { get; set; }

        [DataMember]
        public TimeSpan NewEventDefaultEndTime { get; set; }

        [DataMember]
        public bool NewEventFullDayAllowed { get; set; }

        [DataMember]
        public bool DepartmentSelectionRequired { get; set; }

        [DataMember]
        public System.Collections.Generic.IList<Containers.DepartmentContainer> Departments { get; set; }

        /// <summary>
        /// Nullable, so having no selected department is distinct from an id of 0.
        /// </summary>
        [DataMember]
        public int? SelectedDepartmentId { get; set; }

        /// <summary>
        /// DisplayHeaderWarning, DisplayHeaderMessage and DisplayHeaderPageTagLink are set
        /// separately; this class does not tie the texts to the flag.
        /// </summary>
        [DataMember]
        public bool DisplayHeaderWarning { get; set; }

        [DataMember]
        public string DisplayHeaderMessage { get; set; }

        [DataMember]
        public string DisplayHeaderPageTagLink { get; set; }

        /// <summary>
        /// Permits to pre-fill the form for a new input
        /// </summary>
        [DataMember]
        public System.Collections.Generic.IList<Containers.ProjectTaskContainer> ProjectTasks { get; set; }

        /// <summary>
        /// ProjectTasksActive, ProjectTaskFreeAllowed and ProjectTaskMandatory are independent
        /// booleans, so any combination can be sent.
        /// </summary>
        [DataMember]
        public bool ProjectTasksActive { get; set; }

        [DataMember]
        public bool ProjectTaskFreeAllowed { get; set; }

        [DataMember]
        public bool ProjectTaskMandatory { get; set; }

        /// <summary>
        /// Working options
        /// </summary>
        [DataMember]
        public int FullDayExpectedMinutes { get; set; }

        [DataMember]
        public bool CanUserManageFurnitures { get; set; }

        [DataMember]
        public string LabelTravelTimeSummary { get; set; }

        [DataMember]
        public string LabelTravelTimeOverall { get; set; }

        [DataMember]
        public string LabelTravelTimeWorkTime { get; set; }

        /// <summary>
        /// TravelTimeActive, TravelTimeLinkedToWorkTime and TravelTimeDayOverall are separate
        /// booleans alongside the travel-time spans; this class does not enforce how they combine.
        /// </summary>
        [DataMember]
        public bool TravelTimeActive { get; set; }

        [DataMember]
        public bool TravelTimeLinkedToWorkTime { get; set; }

        [DataMember]
        public bool TravelTimeDayOverall { get; set; }

        [DataMember]
        public TimeSpan TravelTimeTotalTime { get; set; }
        public string TravelTimeTotalTimeText
        {
            get { return DataObjectsHelper.FormatTimeSpan(this.TravelTimeTotalTime); }
        }

        [DataMember]
        public TimeSpan TravelTimeExpectedTotalTime { get; set; }
        public string TravelTimeExpectedTotalTimeText
        {
            get { return DataObjectsHelper.FormatTimeSpan(this.TravelTimeExpectedTotalTime); }
        }

        [DataMember]
        public TimeSpan TravelTimeMaximalTotalTime { get; set; }
        public string TravelTimeMaximalTotalTimeText
        {
            get { return DataObjectsHelper.FormatTimeSpan(this.TravelTimeMaximalTotalTime); }
        }

        /// <summary>
        /// Formatted with the plain FormatTimeSpan like the other spans here. The week response
        /// instead uses FormatTimeSpanPlusMinus for its additional totals.
        /// </summary>
        [DataMember]
        public TimeSpan TravelTimeAdditionalTotalTime { get; set; }
        public string TravelTimeAdditionalTotalTimeText
        {
            get { return DataObjectsHelper.FormatTimeSpan(this.TravelTimeAdditionalTotalTime); }
        }

        [DataMember]
        public TimeSpan TravelTimeNotLinkedToWorkTime { get; set; }
        public string TravelTimeNotLinkedToWorkTimeText
        {
            get { return DataObjectsHelper.FormatTimeSpan(this.TravelTimeNotLinkedToWorkTime); }
        }

        [DataMember]
        public bool TravelTimeIsIncludedInWorkTime { get; set; }

        [DataMember]
        public string CommentInfoWorkTimeLabel { get; set; }

        [DataMember]
        public string CommentInfoAbsenceLabel { get; set; }

        [DataMember]
        public string CommentInfoTaskLabel { get; set; }

        [DataMember]
        public bool CommentInfoActive { get; set; }

        [DataMember]
        public bool SpeechToText { get; set; }

        [DataMember]
        public bool CanCopy { get; set; }

        [DataMember]
        public string CopyInfoLabel { get; set; }

        /// <summary>
        /// Non-nullable, so it holds DateTime.MinValue when the server leaves it unset.
        /// </summary>
        [DataMember]
        public DateTime CopyDefaultFrom { get; set; }

        [DataMember]
        public bool WorkTimeInDurationAllowed { get; set; }

        /// <summary>
        /// Clock settings
        /// </summary>
        [DataMember]
        public bool TimeClockActive { get; set; }

        [DataMember]
        public bool HourlyTimerActive { get; set; }

        [DataMember]
        public bool TimeClockChangeAllowed { get; set; }

        [DataMember]
        public bool TimeClockManualStartAllowed { get; set; }

        [DataMember]
        public bool TimeClockManualStopAllowed { get; set; }

        [DataMember]
        public bool TimeClockAutoPeriodRestart { get; set; }

        /// <summary>
        /// ServerTime and ProcessingTime are plain values filled by the server; this class does not
        /// compute or compare them.
        /// </summary>
        [DataMember]
        public DateTime ServerTime { get; set; }

        [DataMember]
        public int ProcessingTime { get; set; }

        [DataMember]
        public int SynchronizationInSeconds { get; set; }

        [DataMember]
        public int SynchronizationInSecondsError { get; set; }

        /// <summary>
        /// CanCreateNewWorkTime, CanCreateAbsence and CanModifyFromToTime default to false, so a
        /// response that never sets them grants none of these.
        /// </summary>
        [DataMember]
        public bool CanCreateNewWorkTime { get; set; }

        [DataMember]
        public bool CanCreateAbsence { get; set; }

        [DataMember]
        public bool CanModifyFromToTime { get; set; }

        [DataMember]
        public bool HideExpenseSummary { get; set; }

        [DataMember]
        public string TimerSaveTooShortDelete { get; set; }

        /// <summary>
        /// Starts as an empty list from the constructor. The strings are passed through without
        /// interpretation in this class.
        /// </summary>
        [DataMember]
        public System.Collections.Generic.IList<string> TimerStopActions { get; set; }

        [DataMember]
        public int TriggerOpenDisplayListCell { get; set; }

        /// <summary>
        /// A concrete List, unlike most collections here, which are typed as IList.
        /// </summary>
        [DataMember]
        public System.Collections.Generic.List<Containers.EmployeeContainer> EmployeesForEntries { get; set; }

        [DataMember]
        public string EmployeesForEntriesLabel { get; set; }

        [DataMember]
        public System.Collections.Generic.IList<int> TeamEmployeesSuccess { get; set; }

        [DataMember]
        public System.Collections.Generic.IList<Containers.BonusDefinitionContainer> BonusDefinitions { get; set; }

        [DataMember]
        public string BonusLabel { get; set; }

        [DataMember]
        public bool BonusAllDay { get; set; }

        [DataMember]
        public bool BonusPause { get; set; }

        [DataMember]
        public bool BonusAbsence { get; set; }

        /// <summary>
        /// Nullable, so an unknown answer can be sent as null rather than defaulting to false.
        /// </summary>
        [DataMember]
        public bool? IsToday { get; set; }

        [DataMember]
        public bool UseProjectSearchField { get; set; }
    }
}
