/*
 * Describes one work-time entry: its period, kind and interval, validation flags, and the selected
 * project and absence, with the expenses, project tasks and comment attached to it. The
 * constructor creates the two lists and the comment, so a container built in code can use them at
 * once. IntervalTimeText appends the IntervalTimeInfo suffix to the formatted IntervalTime.
 */
using System.Runtime.Serialization;
using System.Collections.Generic;
using System;

namespace WelvaVan.DataObjects.Business.Containers
{
	[DataContract]
	public class WorkTimeItemContainer
	{
		public WorkTimeItemContainer()
		{
			Expenses = new List<ExpenseContainer>();
			ProjectTasks = new List<ProjectTaskContainer>();
			CommentInfo = new InfoCommentContainer();
		}
		
		[DataMember]
		public int Id { get; set; }

		[DataMember]
		public string Label { get; set; }

		[DataMember]
		public int WorkTimeKind { get; set; }

		[DataMember]
		public DateTime FromDate { get; set; }

		[DataMember]
		public DateTime ToDate { get; set; }

		[DataMember]
		public int IntervalTimeInMinutes { get; set; }

		[DataMember]
		public TimeSpan IntervalTime { get; set; }

		/// <summary>
		/// When IntervalTimeInfo is null the result is just the formatted time, because C# string
		/// concatenation treats a null operand as empty.
		/// </summary>
		public string IntervalTimeText
		{
			get
			{
				return DataObjectsHelper.FormatTimeSpan(IntervalTime) + IntervalTimeInfo;
			}
		}

		[DataMember]
		public bool IsFullDay { get; set; }

		[DataMember]
		public bool IsVerifiedAndLocked { get; set; }

		[DataMember]
		public int ValidationState { get; set; }

		[DataMember]
		public bool IsIncludedInWorkTime { get; set; }

		[DataMember]
		public ProjectContainer SelectedProject { get; set; }

		[DataMember]
		public AbsenceContainer SelectedAbsence { get; set; }

		[DataMember]
		public IList<ExpenseContainer> Expenses { get; set; }

		[DataMember]
		public IList<ProjectTaskContainer> ProjectTasks { get; set; }

		[DataMember]
		public TimeSpan TravelTime { get; set; }

		[DataMember]
		public InfoCommentContainer CommentInfo { get; set; }

		[DataMember]
		public int? BonusDefinition { get; set; }

		[DataMember]
		public string IntervalTimeInfo { get; set; }

		/// <summary>
		/// Has no DataMember, so the timer state stays local and is not serialized.
		/// </summary>
		public bool IsTimerRunning { get; set; }
	}
}
