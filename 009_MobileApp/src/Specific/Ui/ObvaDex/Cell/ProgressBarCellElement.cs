using System;
using System.Collections.Generic;
using WelvaVan.DataObjects.Business;
using WelvaVan.DataObjects.Business.Containers;

namespace MobileApp.Specific.Ui.ObvaDex.Cell
{
    /// <summary>
    /// Element of the progress bar cell
    /// </summary>
    public class ProgressBarCellElement
    {
        /// <summary>
        /// Id of the day or the week
        /// </summary>
        public int Id { get; set; }

        /// <summary>
        /// Id of the month
        /// </summary>
        public int MonthId { get; set; }

        /// <summary>
        /// Id of the year
        /// </summary>
        public int YearId { get; set; }

        /// <summary>
        /// Text to display on the progress bar title
        /// </summary>
        public string Text { get; set; }

        /// <summary>
        /// Validation state of the progress bar element
        /// </summary>
        public int ValidationState { get; set; }

        /// <summary>
        /// Effective time to display on the progress bar element
        /// </summary>
        public TimeSpan EffectiveTime { get; set; }

        /// <summary>
        /// Text of the effective time
        /// </summary>
        public string EffectiveTimeText { get; set; }

        /// <summary>
        /// Expected time is visible
        /// </summary>
        public bool ExpectedTimeVisible { get; set; }

        /// <summary>
        /// Expected time to display on the progress bar element
        /// </summary>
        public TimeSpan ExpectedTime { get; set; }

        /// <summary>
        /// Text of the Expected time 
        /// </summary>
        public string ExpectedTimeText { get; set; }

        /// <summary>
        /// Additional time is visible
        /// </summary>
        public bool AdditionalTimeVisible { get; set; }

        /// <summary>
        /// Additional time to display on the progress bar element
        /// </summary>
        public TimeSpan AdditionalTime { get; set; }

        /// <summary>
        /// Text of the additional time
        /// </summary>
        public string AdditionalTimeText { get; set; }

        /// <summary>
        /// Maximal time to display on the progress bar element
        /// </summary>
        public TimeSpan MaximalTime { get; set; }

        /// <summary>
        /// Effective travel time of the progress bar element
        /// </summary>
        public TimeSpan EffectiveTravelTimeTotalTime { get; set; }

        /// <summary>
        /// Effective travel time total time of the progress bar element
        /// </summary>
        public string EffectiveTravelTimeTotalTimeText { get; set; }

        /// <summary>
        /// Additional travel time in the progress bar element
        /// </summary>
        public TimeSpan AdditionalTravelTimeTotalTime { get; set; }

        /// <summary>
        /// Additional travel time total time of the progress bar element
        /// </summary>
        public string AdditionalTravelTimeTotalTimeText { get; set; }

        /// <summary>
        /// Traveltime is visible
        /// </summary>
        public bool TravelTimeIsVisible
        {
            get
            {
                // Visible when either travel total is non-zero; negative totals also count as
                // non-zero and show the travel time.
                if (EffectiveTravelTimeTotalTime.TotalMinutes == 0 && AdditionalTravelTimeTotalTime.TotalMinutes == 0)
                {
                    // Both travel totals exactly zero minutes hides the travel section, e.g. 0
                    // effective and 0 additional.
                    return false;
                }

                return true;
            }
        }

        /// <summary>
        /// Total expense to display on the progress bar element
        /// </summary>
        public decimal TotalExpense { get; set; }

        /// <summary>
        /// Text of the total expense
        /// </summary>
        public string TotalExpenseText { get; set; }

        /// <summary>
        /// Total expense is visible
        /// </summary>
        public bool TotalExpenseIsVisible => TotalExpense != 0;

        /// <summary>
        /// Background color of work time picture list
        /// </summary>
        public IList<string> StatesBgColor { get; set; }

        /// <summary>
        /// Picture of work time picture list
        /// </summary>
        public IList<int> StatesPictures { get; set; }

        /// <summary>
        /// Additional is visible
        /// </summary>
        public bool AdditionalVisible { get; set; }

        /// <summary>
        /// Fill the cell from container
        /// </summary>
        /// <param name="workTimeItemDayContainer">Container of the day</param>
        /// <param name="statesBgColor">Background color of work time picture list</param>
        /// <param name="statesPictures">Picture of work time picture list</param>
        /// <returns>The filled cell</returns>
        public ProgressBarCellElement FillFromContainer(WorkTimeItemDayContainer workTimeItemDayContainer, IList<string> statesBgColor, IList<int> statesPictures)
        {
            // Every assignment overwrites the previous value, so one element can be refilled and
            // reused; the container must not be null or this line throws.
            Id = workTimeItemDayContainer.Day;
            MonthId = workTimeItemDayContainer.Month;
            YearId = workTimeItemDayContainer.Year;
            Text = workTimeItemDayContainer.DayText;
            EffectiveTime = workTimeItemDayContainer.DayEffectiveTotalTime;
            EffectiveTimeText = workTimeItemDayContainer.DayEffectiveTotalTimeText;
            // The container stores Hide flags, the cell stores Visible flags, so each is inverted
            // here.
            ExpectedTimeVisible = !workTimeItemDayContainer.HideDayExpectedTotalTime;
            ExpectedTime = workTimeItemDayContainer.DayExpectedTotalTime;
            ExpectedTimeText = workTimeItemDayContainer.DayExpectedTotalTimeText;
            AdditionalTimeVisible = !workTimeItemDayContainer.HideDayAdditionalTotalTime;
            AdditionalTime = workTimeItemDayContainer.DayAdditionalTotalTime;
            AdditionalTimeText = workTimeItemDayContainer.DayAdditionalTotalTimeText;
            MaximalTime = workTimeItemDayContainer.DayMaximalTotalTime;
            ValidationState = workTimeItemDayContainer.ValidationState;
            EffectiveTravelTimeTotalTime = workTimeItemDayContainer.DayTravelTimeEffectiveTotalTime;
            EffectiveTravelTimeTotalTimeText = workTimeItemDayContainer.DayTravelTimeEffectiveTotalTimeText;
            AdditionalTravelTimeTotalTime = workTimeItemDayContainer.DayTravelTimeAdditionalTotalTime;
            AdditionalTravelTimeTotalTimeText = workTimeItemDayContainer.DayTravelTimeAdditionalTotalTimeText;
            TotalExpense = workTimeItemDayContainer.DayTotalExpense;
            TotalExpenseText = workTimeItemDayContainer.DayTotalExpenseText;
            // The lists are stored by reference, not copied, so later changes by the caller show
            // through this element.
            StatesBgColor = statesBgColor;
            StatesPictures = statesPictures;
            AdditionalVisible = !workTimeItemDayContainer.HideAdditional;
            // Returns the same instance so it can be created and filled in one expression.
            return this;
        }

        /// <summary>
        /// Fill the cell from container
        /// </summary>
        /// <param name="workTimeItemWeekContainer">Container of the week</param>
        /// <param name="statesBgColor">Background color of work time picture list</param>
        /// <param name="statesPictures">Picture of work time picture list</param>
        /// <returns>The filled cell</returns>
        public ProgressBarCellElement FillFromContainer(WorkTimeItemWeekContainer workTimeItemWeekContainer, IList<string> statesBgColor, IList<int> statesPictures)
        {
            // For a week the Id holds the week number rather than a day, so code reading Id must
            // know which overload filled the element.
            Id = workTimeItemWeekContainer.Week;
            MonthId = workTimeItemWeekContainer.Month;
            YearId = workTimeItemWeekContainer.Year;
            Text = workTimeItemWeekContainer.WeekText;
            EffectiveTime = workTimeItemWeekContainer.WeekEffectiveTotalTime;
            EffectiveTimeText = workTimeItemWeekContainer.WeekEffectiveTotalTimeText;
            // Same inversion of Hide flags as for the day overload.
            ExpectedTimeVisible = !workTimeItemWeekContainer.HideWeekExpectedTotalTime;
            ExpectedTime = workTimeItemWeekContainer.WeekExpectedTotalTime;
            ExpectedTimeText = workTimeItemWeekContainer.WeekExpectedTotalTimeText;
            AdditionalTimeVisible = !workTimeItemWeekContainer.HideWeekAdditionalTotalTime;
            AdditionalTime = workTimeItemWeekContainer.WeekAdditionalTotalTime;
            AdditionalTimeText = workTimeItemWeekContainer.WeekAdditionalTotalTimeText;
            MaximalTime = workTimeItemWeekContainer.WeekMaximalTotalTime;
            ValidationState = workTimeItemWeekContainer.ValidationState;
            // The week container names travel properties in a different word order than the day
            // container; the mapping target is the same.
            EffectiveTravelTimeTotalTime = workTimeItemWeekContainer.WeekEffectiveTravelTimeTotalTime;
            EffectiveTravelTimeTotalTimeText = workTimeItemWeekContainer.WeekEffectiveTravelTimeTotalTimeText;
            AdditionalTravelTimeTotalTime = workTimeItemWeekContainer.WeekAdditionalTravelTimeTotalTime;
            AdditionalTravelTimeTotalTimeText = workTimeItemWeekContainer.WeekAdditionalTravelTimeTotalTimeText;
            TotalExpense = workTimeItemWeekContainer.WeekTotalExpense;
            TotalExpenseText = workTimeItemWeekContainer.WeekTotalExpenseText;
            StatesBgColor = statesBgColor;
            StatesPictures = statesPictures;
            AdditionalVisible = !workTimeItemWeekContainer.HideAdditional;
            return this;
        }
    }

}
