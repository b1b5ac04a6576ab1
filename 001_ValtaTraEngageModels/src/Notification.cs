/*
 * Notifications holds two lists that both start empty: month names and Notification items. Each
 * Notification also carries a MonthName string, the only field it shares with Months. DateDisplay
 * is stored apart from Date, so nothing keeps the two in step.
 */
using System;
using System.Collections.Generic;

namespace ValtaTra.Engage.Models
{
    public class Notifications : BaseModel
    {
        private List<Months> _monthItemValues = new List<Months>();
        private List<Notification> _notifications = new List<Notification>();
        public List<Months> monthItemValues
        {
            get
            {
                return _monthItemValues;
            }
            set
            {
                _monthItemValues = value;
            }
        }

        public List<Notification> NotificationsList
        {
            get
            {
                return _notifications;
            }
            set
            {
                _notifications = value;
            }
        }
    }
    public class Months
    {
        public string MonthName { get; set; }
    }

    public class Notification : BaseModel
    {
        public int Id { get; set; }
        /// <summary>
        /// Not nullable, so an unset date reads as DateTime.MinValue.
        /// </summary>
        public DateTime Date { get; set; }
        public string DateDisplay { get; set; }
        public string Title { get; set; }
        public string Descr { get; set; }
        public string Type { get; set; }
        public bool hasRead { get; set; }
        public string MonthName { get; set; }
    }
}
