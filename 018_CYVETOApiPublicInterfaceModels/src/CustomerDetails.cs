/*
 * Models a customer with name parts, contact data, a debt figure and a list of schedules. FullName
 * is built from the forename and surname. ActiveSchedule picks the schedule matching ScheduleId
 * and falls back to the highest schedule id. ScheduleId and ActiveSchedule are left out of JSON,
 * so the selection happens only in memory after the schedules are set.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CYVETO.Api.PublicInterface.Models
{
    public class CustomerDetails
    {
        public string AccountId { get; set; }
        public string ReferenceNumber { get; set; }
        public string DisplayName { get; set; }
        
        public string Title { get; set; }
        public string Forename { get; set; }
        public string Surname { get; set; }
        /// <summary>
        /// Drops null or blank parts and joins the rest with one space. Forename null with Surname
        /// "Smith" gives "Smith", and both blank gives "". Title is never included.
        /// </summary>
        public string FullName 
        { 
            get 
            {                 
                return string.Join(" ", new string[] { Forename, Surname }.Where(x => !string.IsNullOrWhiteSpace(x)));
            }
        }

        public DateTime? DateOfBirth { get; set; }
        public string EmailAddress { get; set; }
        public bool EmailValid { get; set; }
        public bool EBilling { get; set; }
        public List<PhoneContact> PhoneContacts { get; set; }
        public decimal Debt { get; set; }
        [JsonIgnore]
        public long ScheduleId { get; set; }

        [JsonIgnore]
        public Schedule ActiveSchedule { get
            {
                var schedule = Schedules?.LastOrDefault(x => x.Id == ScheduleId);
                if (schedule != null)
                {
                    return schedule;
                }
                return DetermineActiveSchedule();
            }
        }

        public List<Schedule> Schedules { get; set; }
        public IEnumerable<string> SpecialNeeds { get; set; }

        /// <summary>
        /// False when Schedules is null. Otherwise true if any schedule's Properties sequence is
        /// empty.
        /// </summary>
        public bool HasPropertylessSchedules
        {
            get
            {
                if (this.Schedules == null)
                {
                    return false;
                }

                return this.Schedules.Any(x => !x.Properties.Any());
            }
        }

        /// <summary>
        /// Returns null for a null or empty list, else the first schedule with the largest Id. Ids
        /// 3, 7 and 5 give the schedule with Id 7.
        /// </summary>
        private Schedule DetermineActiveSchedule()
        {
            if (Schedules == null || Schedules.Count == 0)
            {
                return null;
            }
            var scheduleId = Schedules.Max(x => x.Id);
            return Schedules.FirstOrDefault(x => x.Id == scheduleId);
        }
    }
}
