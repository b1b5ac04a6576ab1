/*
 * Totals for one week: effective, expected, maximal and additional work time, effective and
 * additional travel time, and the week's expense sum. Each has a read-only text property formatted
 * through DataObjectsHelper. WeekStart and WeekEnd have no DataMember, so they are set locally and
 * not serialized.
 */
using System.Runtime.Serialization;
using System;

namespace WelvaVan.DataObjects.Business.Containers
{
	[DataContract]
	public class WorkTimeItemWeekContainer
	{
		[DataMember]
		public int Year { get; set; }

		[DataMember]
		public int Month { get; set; }

		[DataMember]
		public int Week { get; set; }

		[DataMember]
		public string WeekText { get; set; }

		[DataMember]
		public TimeSpan WeekEffectiveTotalTime { get; set; }

		public string WeekEffectiveTotalTimeText
		{
			get
			{
				return DataObjectsHelper.FormatTimeSpan(WeekEffectiveTotalTime);
			}
		}


		[DataMember]
		public bool HideWeekExpectedTotalTime { get; set; }

		[DataMember]
		public TimeSpan WeekExpectedTotalTime { get; set; }

		public string WeekExpectedTotalTimeText
		{
			get
			{
				return DataObjectsHelper.FormatTimeSpan(WeekExpectedTotalTime);
			}
		}

		[DataMember]
		public TimeSpan WeekMaximalTotalTime { get; set; }

		public string WeekMaximalTotalTimeText
		{
			get
			{
				return DataObjectsHelper.FormatTimeSpan(WeekMaximalTotalTime);
			}
		}

		[DataMember]
		public bool HideWeekAdditionalTotalTime { get; set; }

		[DataMember]
		public TimeSpan WeekAdditionalTotalTime { get; set; }

		/// <summary>
		/// Uses FormatTimeSpanPlusMinus, unlike the plain week totals, so the additional balance is
		/// formatted by its own rule.
		/// </summary>
		public string WeekAdditionalTotalTimeText
		{
			get
			{
				return DataObjectsHelper.FormatTimeSpanPlusMinus(WeekAdditionalTotalTime);
			}
		}

		[DataMember]
		public bool IsVerifiedAndLocked { get; set; }

		[DataMember]
		public int ValidationState { get; set; }

		[DataMember]
		public TimeSpan WeekEffectiveTravelTimeTotalTime { get; set; }

		public string WeekEffectiveTravelTimeTotalTimeText
		{
			get
			{
				return DataObjectsHelper.FormatTimeSpan(WeekEffectiveTravelTimeTotalTime);
			}
		}

		[DataMember]
		public TimeSpan WeekAdditionalTravelTimeTotalTime { get; set; }

		/// <summary>
		/// Empty when the span is exactly zero minutes; otherwise the plus/minus text is wrapped in
		/// parentheses. Because the test is on TotalMinutes, even a span of a few seconds produces
		/// text.
		/// </summary>
		public string WeekAdditionalTravelTimeTotalTimeText
		{
			get
			{
				if (WeekAdditionalTravelTimeTotalTime.TotalMinutes != 0)
					return "(" + DataObjectsHelper.FormatTimeSpanPlusMinus(WeekAdditionalTravelTimeTotalTime) + ")";

				return string.Empty;
			}
		}

		[DataMember]
		public string CurrencyPattern { get; set; }
		
		[DataMember]
		public decimal WeekTotalExpense { get; set; }

		/// <summary>
		/// Bare formatted amount when CurrencyPattern is null or empty; otherwise the amount fills
		/// the pattern's {0}. A pattern with a stray brace makes string.Format throw
		/// FormatException.
		/// </summary>
		public string WeekTotalExpenseText
		{
			get
			{
				if (string.IsNullOrEmpty(CurrencyPattern))
					return DataObjectsHelper.FormatAmount(WeekTotalExpense);
				else
					return string.Format(CurrencyPattern, DataObjectsHelper.FormatAmount(WeekTotalExpense));
			}
		}

		[DataMember]
		public bool HideAdditional { get; set; }

		public DateTime WeekStart { get; set; }

		public DateTime WeekEnd { get; set; }
	}
}
