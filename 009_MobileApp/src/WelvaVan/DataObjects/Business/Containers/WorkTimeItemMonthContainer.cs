/*
 * Totals for one month. Only the total time and total expense get computed text properties; the
 * expected and additional texts arrive as serialized strings.
 */
using System.Runtime.Serialization;
using System;

namespace WelvaVan.DataObjects.Business.Containers
{
	[DataContract]
	public class WorkTimeItemMonthContainer
	{
		[DataMember]
		public int Year { get; set; }

		[DataMember]
		public int Month { get; set; }

		[DataMember]
		public string MonthText { get; set; }

		[DataMember]
		public TimeSpan MonthTotalTime { get; set; }

		public string MonthTotalTimeText
		{
			get
			{
				return DataObjectsHelper.FormatTimeSpan(MonthTotalTime);
			}
		}

		[DataMember]
		public TimeSpan MonthExpectedTotalTime { get; set; }

		[DataMember]
		public string MonthExpectedTotalTimeText { get; set; }

		[DataMember]
		public TimeSpan MonthAdditionalTotalTime { get; set; }

		[DataMember]
		public string MonthAdditionalTotalTimeText { get; set; }

		[DataMember]
		public string CurrencyPattern { get; set; }

		[DataMember]
		public decimal MonthTotalExpense { get; set; }

		/// <summary>
		/// Bare formatted amount when CurrencyPattern is null or empty; otherwise the amount fills
		/// the pattern's {0} through string.Format.
		/// </summary>
		public string MonthTotalExpenseText
		{
			get
			{
				if (string.IsNullOrEmpty(CurrencyPattern))
					return DataObjectsHelper.FormatAmount(MonthTotalExpense);
				else
					return string.Format(CurrencyPattern, DataObjectsHelper.FormatAmount(MonthTotalExpense));
			}
		}

		/// <summary>
		/// Has no DataMember, so it is set locally and not serialized.
		/// </summary>
		public bool MonthlyPlanningMode { get; set; }
	}
}
