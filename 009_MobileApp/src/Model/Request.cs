/*
 * Holds a service request from JSON and derives its display colors, its urgency and its next
 * workflow step from StateId and its dates. StateId 0 and 1 each have their own colors and a next
 * state. StateId 2 is handled only by the "next state" text and color methods. Duration is not
 * returned as stored: it is recomputed from StartTime and EndTime whenever both are set.
 */
using MobileApp.Dictionaries;
using MobileApp.Enums;
using MobileApp.Extensions;
using MobileApp.Helpers;
using MobileApp.Resources;
using Newtonsoft.Json;
using System;
using Xamarin.Forms;

namespace MobileApp.Model
{
    public class Request : BaseModel
    {
        [JsonProperty("request_id")]
        public long RequestId { get; set; }

        [JsonProperty("request_no")]
        public string RequestNo { get; set; }

        [JsonProperty("state_id")]
        public int StateId { get; set; }

        [JsonProperty("category")]
        public string Category { get; set; }

        [JsonProperty("category_id")]
        public int CategoryId { get; set; }


        [JsonProperty("performer")]
        public string Performer { get; set; }

        [JsonProperty("input_time")]
        public DateTime InputTime { get; set; }

        [JsonProperty("panel_id")]
        public string PanelId { get; set; }

        [JsonProperty("panel_name")]
        public string PanelName { get; set; }

        [JsonProperty("panel_address")]
        public string PanelAddress { get; set; }

        [JsonProperty("panel_engineer")]
        public string PanelEngineer { get; set; }

        [JsonProperty("panel_responsible")]
        public string PanelResponsible { get; set; }

        [JsonProperty("problem")]
        public string Problem { get; set; }

        [JsonProperty("workdes")]
        public string WorkDescription { get; set; }

        [JsonProperty("additional")]
        public string Additional { get; set; }

        [JsonProperty("work_note")]
        public string WorkNote { get; set; }

        [JsonProperty("join_time")]
        public DateTime? JoinTime { get; set; }


        [JsonProperty("join_user")]
        public string JoinUser { get; set; }


        [JsonProperty("work_date")]
        public DateTime? WorkDate { get; set; }


        [JsonProperty("start_time")]
        public DateTime? StartTime { get; set; }


        [JsonProperty("end_time")]
        public DateTime? EndTime { get; set; }

        /// <summary>
        /// Holds the value set by JSON or callers. The getter returns it unchanged only when the
        /// start and end times cannot be used.
        /// </summary>
        private DateTime? _duration;

        [JsonProperty("duration")]
        public DateTime? Duration
        {
            get
            {
                try
                {
                    // The result is a base date plus the elapsed seconds. The base is the stored
                    // value's date, or MinDateTime's date when none is stored. For example,
                    // StartTime 10:00 and EndTime 11:30 give 5400 seconds, so the time of day
                    // reads 01:30.
                    return !_duration.HasValue
                        ? DateTimeHelper.MinDateTime.Date.AddSeconds((EndTime.Value - StartTime.Value).TotalSeconds)
                        : (DateTime?)_duration.Value.Date.AddSeconds((EndTime.Value - StartTime.Value).TotalSeconds);
                }
                catch
                {
                    // Reached when StartTime or EndTime is null, because reading .Value on an
                    // empty nullable throws InvalidOperationException.
                    return _duration;
                }
            }
            set { _duration = value; }
        }

        [JsonProperty("inform_date")]
        public DateTime? InformDate { get; set; }


        [JsonProperty("inform_user")]
        public string InformUser { get; set; }


        [JsonProperty("request_date")]
        public DateTime? RequestDate { get; set; }

        [JsonProperty("time_from")]
        public DateTime? TimeFrom { get; set; }

        [JsonProperty("time_till")]
        public DateTime? TimeTill { get; set; }

        [JsonProperty("request_state")]
        public string RequestState { get; set; }

        [JsonIgnore]
        public string RequestStateColor
        {
            get
            {
                // Only the first two states are colored here. Any other StateId, including 2, is
                // transparent.
                switch (StateId)
                {
                    case 0:
                        return AppConstants.NewRequestColor;

                    case 1:
                        return AppConstants.ProgressRequestColor;

                    default:
                        return AppConstants.TransparentColor;
                }
            }
        }

        [JsonIgnore]
        public string RequestStateTextColor
        {
            get
            {
                // States other than 0 and 1 get a transparent text color, so their label text is
                // not visible.
                switch (StateId)
                {
                    case 0:
                        return "#4c7d6b";

                    case 1:
                        return "#996d42";

                    default:
                        return AppConstants.TransparentColor;
                }
            }
        }

        [JsonIgnore]
        public int RequestImportance
        {
            get
            {
                // A time window counts as set when TimeFrom or TimeTill has a nonzero time of day.
                // A window dated today gives 2. For example, TimeFrom 09:00 with RequestDate today
                // gives 2, and the same window dated tomorrow gives 0. Past dates, no date or no
                // window all give 1.
                if (((TimeFrom.HasValue && TimeFrom.Value.TimeOfDay.TotalMinutes > 0) ||
                    (TimeTill.HasValue && TimeTill.Value.TimeOfDay.TotalMinutes > 0)) &&
                     RequestDate.HasValue && RequestDate.Value.Date == DateTime.Today.Date)
                {
                    return 2;
                }
                else if (((TimeFrom.HasValue && TimeFrom.Value.TimeOfDay.TotalMinutes > 0) ||
                    (TimeTill.HasValue && TimeTill.Value.TimeOfDay.TotalMinutes > 0)) &&
                     RequestDate.HasValue && RequestDate.Value.Date > DateTime.Today.Date)
                {
                    return 0;
                }

                return 1;
            }
        }

        [JsonIgnore]
        public string GetRequestColor
        {
            get
            {
                // Matches RequestImportance: 2 is red, 0 is green, and 1 or any other value is
                // white.
                switch (RequestImportance)
                {
                    case 2:
                        return "#d94437";

                    case 1:
                        return "#ffffff";

                    case 0:
                        return "#009245";

                    default:
                        return "#ffffff";
                }
            }
        }

        public States GetNextState()
        {
            // Only new (0) and in-progress (1) requests can move forward. Every other StateId
            // gives States.Unknown.
            switch (StateId)
            {
                case 0:
                    return States.Progress;

                case 1:
                    return States.Finish;

                default:
                    return States.Unknown;
            }
        }

        public string GetNextStateColor()
        {
            // Colors the button for the next step, so state 0 shows the progress color and state 1
            // the finish color.
            switch (StateId)
            {
                case 0:
                    return AppConstants.ProgressRequestColor;

                case 1:
                    return AppConstants.FinishRequestColor;

                case 2:
                    return AppConstants.TransparentColor;

                default:
                    return AppConstants.UnknownRequestColor;
            }
        }

        public string GetNextStateTextColor()
        {
            // Pairs with GetNextStateColor: black text for states 0 and 2, and white for state 1
            // and any other value.
            switch (StateId)
            {
                case 0:
                    return AppConstants.BlackColor;

                case 1:
                    return AppConstants.WhiteColor;

                case 2:
                    return AppConstants.BlackColor;

                default:
                    return AppConstants.WhiteColor;
            }
        }

        public string GetNextStateText()
        {
            // State 2 gets the Executed label even though GetNextState returns Unknown for it.
            // Other states give an empty string.
            switch (StateId)
            {
                case 0:
                    return AppResource.AcceptRequest;

                case 1:
                    return AppResource.ExecuteRequest;

                case 2:
                    return AppResource.Executed;

                default:
                    return string.Empty;
            }
        }
    }
}
