/*
 * Describes one item label with its name, active flag, creator and modifier ids and dates, color
 * code, order and item count.
 */
using System;

namespace MobileApp.Model
{
    public class Label
    {
        public int ID { get; set; }
        public string LabelName { get; set; }
        public bool IsActive { get; set; }
        public Nullable<int> CreatedBy { get; set; }
        /// <summary>
        /// CreatedDate and ModifiedDate are plain strings and are never parsed here, so any text is
        /// kept as given.
        /// </summary>
        public string CreatedDate { get; set; }
        public Nullable<int> ModifiedBy { get; set; }
        public string ModifiedDate { get; set; }
        public string ColorCode { get; set; }
        public Nullable<int> OrderId { get; set; }
        /// <summary>
        /// ItemCount is nullable, so a missing count reads as null rather than 0.
        /// </summary>
        public Nullable<int> ItemCount { get; set; }
    }
}
