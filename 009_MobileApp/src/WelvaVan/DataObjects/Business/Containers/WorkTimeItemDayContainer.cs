/*
 * Totals for one day: effective, expected, additional and maximal work time, the matching
 * travel-time totals, and the day's expense sum. Each is exposed as a read-only text property
 * formatted through DataObjectsHelper. Hide flags and validation fields are serialized alongside
 * them.
 */
using System.Runtime.Serialization;
using System;

namespace WelvaVan.DataObjects.Business.Containers
{
	[DataContract]
	public class WorkTimeItemDayContainer
	{
		[DataMember]
		public int Year { get; set; }

		[DataMember]
		public int Month { get; set; }

		[DataMember]
		public int Day { get; set; }

		[DataMember]
		public DateTime Date { get; set; }

		[DataMember]
		public string DayText { get; set; }

		[DataMember]
		public TimeSpan DayEffectiveTotalTime { get; set; }

		public string DayEffectiveTotalTimeText
		{
			get
			{
				return DataObjectsHelper.FormatTimeSpan(DayEffectiveTotalTime);
			}
		}

		[DataMember]
		public bool HideDayExpectedTotalTime { get; set; }

		[DataMember]
		public TimeSpan DayExpectedTotalTime { get; set; }

		public string DayExpectedTotalTimeText
		{
			get
			{
				return DataObjectsHelper.FormatTimeSpan(DayExpectedTotalTime);
			}
		}

		[DataMember]
		public bool HideDayAdditionalTotalTime { get; set; }

		[DataMember]
		public TimeSpan DayAdditionalTotalTime { get; set; }

		/// <summary>
		/// Uses FormatTimeSpanPlusMinus rather than the FormatTimeSpan used by the plain day
		/// totals, so the additional balance is formatted by its own rule.
		/// </summary>
		public string DayAdditionalTotalTimeText
		{
			get
			{
				return DataObjectsHelper.FormatTimeSpanPlusMinus(DayAdditionalTotalTime);
			}
		}

		[DataMember]
		public TimeSpan DayMaximalTotalTime { get; set; }

		public string DayMaximalTotalTimeText
		{
			get
			{
				return DataObjectsHelper.FormatTimeSpan(DayMaximalTotalTime);
			}
		}

		[DataMember]
		public bool IsVerifiedAndLocked { get; set; }

		[DataMember]
		public int ValidationState { get; set; }

		[DataMember]
		public TimeSpan DayTravelTimeEffectiveTotalTime { get; set; }

		public string DayTravelTimeEffectiveTotalTimeText
		{
			get
			{
				return DataObjectsHelper.FormatTimeSpan(DayTravelTimeEffectiveTotalTime);
			}
		}

		[DataMember]
		public TimeSpan DayTravelTimeExpectedTotalTime { get; set; }

		public string DayTravelTimeExpectedTotalTimeText
		{
			get
			{
				return DataObjectsHelper.FormatTimeSpan(DayTravelTimeExpectedTotalTime);
			}
		}

		[DataMember]
		public TimeSpan DayTravelTimeMaximalTotalTime { get; set; }

		public string DayTravelTimeMaximalTotalTimeText
		{
			get
			{
				return DataObjectsHelper.FormatTimeSpan(DayTravelTimeMaximalTotalTime);
			}
		}

		[DataMember]
		public TimeSpan DayTravelTimeAdditionalTotalTime { get; set; }

		/// <summary>
		/// Empty when the span is exactly zero minutes; otherwise the plus/minus text is wrapped in
		/// parentheses. Because the test is on TotalMinutes, any nonzero span gives text, even one
		/// of a few seconds.
		/// </summary>
		public string DayTravelTimeAdditionalTotalTimeText
		{
			get
			{
				if (DayTravelTimeAdditionalTotalTime.TotalMinutes != 0)
					return "(" + DataObjectsHelper.FormatTimeSpanPlusMinus(DayTravelTimeAdditionalTotalTime) + ")";

				return string.Empty;
			}
		}

		[DataMember]
		public string CurrencyPattern { get; set; }

		[DataMember]
		public decimal DayTotalExpense { get; set; }

		/// <summary>
		/// Without CurrencyPattern the bare formatted amount is returned. Otherwise the amount
		/// string is placed into the pattern with string.Format, so a pattern of "{0} EUR" yields
		/// the amount followed by " EUR". A pattern without {0} drops the amount, and a stray brace
		/// throws FormatException.
		/// </summary>
		public string DayTotalExpenseText
		{
			get
			{
				if (string.IsNullOrEmpty(CurrencyPattern))
					return DataObjectsHelper.FormatAmount(DayTotalExpense);
				else
					return string.Format(CurrencyPattern, DataObjectsHelper.FormatAmount(DayTotalExpense));
			}
		}

		/// <summary>
		/// Has no DataMember, so it is not serialized and holds only what local code sets.
		/// </summary>
		public decimal DayTotalHolidays { get; set; }
		
		[DataMember]
		public bool HideAdditional { get; set; }
	}
}
