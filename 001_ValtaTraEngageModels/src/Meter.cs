/*
 * Wraps a list of meters that starts empty, and describes each meter by id, site id, code, type
 * and last read details, with dates and readings kept as strings.
 */
using System;
using System.Collections.Generic;

namespace ValtaTra.Engage.Models
{
    public class Meters : BaseModel
    {
        private List<Meter> _meters = new List<Meter>();
        public List<Meter> MetersList
        {
            get
            {
                return _meters;
            }
            set
            {
                _meters = value;
            }
        }

    }

    public class Meter : BaseModel
    {
        public int ID { get; set; }
        public int SiteID { get; set; }
        public string MeterCode { get; set; }
        public string Type { get; set; }
        public string LastReadDate { get; set; }
        public string LastRead { get; set; }
        /// <summary>
        /// Has no setter and returns the same constant for every meter.
        /// </summary>
        public string Options { get { return "X"; } }
    }


}
