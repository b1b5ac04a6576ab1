/*
 * Carries one work time change for an employee on a given day: a time range with kind and full-day
 * flag, selected project, absence and department, expenses, project tasks, travel time, comment,
 * timer start and stop data, team employees and bonus definition, plus a delete flag.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using WelvaVan.DataObjects.Business.Containers;

namespace WelvaVan.DataObjects.Business
{
    [DataContract]
    public class WorkTimeModifyRequest : RequestBase
    {
        [DataMember]
        public string EmployeeUser { get; set; }

        [DataMember]
        public int? EmployeeId { get; set; }

        [DataMember]
        public Int32 Year { get; set; }

        [DataMember]
        public Int32 Month { get; set; }

        [DataMember]
        public Int32 Day { get; set; }

        [DataMember]
        public bool ActionDelete { get; set; }

        [DataMember]
        public Int32? WorkTimeId { get; set; }

        [DataMember]
        public int WorkTimeKind { get; set; }

        [DataMember]
        public DateTime FromDate { get; set; }

        [DataMember]
        public DateTime ToDate { get; set; }

        [DataMember]
        public bool IsFullDay { get; set; }

        [DataMember]
        public int? SelectedProjectId { get; set; }

        [DataMember]
        public int? SelectedAbsenceId { get; set; }

        [DataMember]
        public int? SelectedDepartmentId { get; set; }

        /// <summary>
        /// No constructor fills the lists of this request, so Expenses, ProjectTasks and
        /// TeamEmployees stay null until set.
        /// </summary>
        [DataMember]
        public IList<ExpenseModifyContainer> Expenses { get; set; }

        [DataMember]
        public IList<ProjectTaskModifyContainer> ProjectTasks { get; set; }

        [DataMember]
        public int? TravelTimeInMinutes { get; set; }

        [DataMember]
        public CommentInfoModifyContainer CommentInfo { get; set; }

        [DataMember]
        public Boolean? TimerStart { get; set; }

        [DataMember]
        public string CodeScan { get; set; }

        [DataMember]
        public Boolean? TimerStop { get; set; }

        [DataMember]
        public DateTime? DeviceLocalTime { get; set; }

        /// <summary>
        /// TriggerOpenDisplayListCell and TriggerByTimerStopAction have no DataMember attribute, so
        /// they stay on the local side and are not serialized.
        /// </summary>
        public int TriggerOpenDisplayListCell { get; set; }

        /// <summary>
        /// TimerStopAction is a plain int that is always serialized, even when TimerStop is null.
        /// </summary>
        [DataMember]
        public int TimerStopAction { get; set; }

        public bool TriggerByTimerStopAction { get; set; }

        [DataMember]
        public IList<int> TeamEmployees { get; set; }

        [DataMember]
        public int? BonusDefinition { get; set; }

        [DataMember]
        public bool? IsToday { get; set; }
    }
}
