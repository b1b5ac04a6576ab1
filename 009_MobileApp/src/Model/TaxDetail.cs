/*
 * One tax line with id, name, rate, an active flag and a master-tax flag; Name and Rate replace
 * null with string.Empty and 0.0.
 */
namespace MobileApp.Model
{
    public class TaxDetail
    {
        int _TaxId;
        string _Name = string.Empty;
        double? _Rate = 0.0;
      
        public int TaxId
        {
            get
            {
                return _TaxId;
            }
            set
            {
                // Both branches store the input, so any int, 0 included, is kept unchanged.
                if (value == 0)
                {
                    _TaxId = 0;
                }
                else
                {
                    _TaxId = value;
                }
            }
        }
       
        public string Name
        {
            get
            {
                return _Name;
            }
            set
            {
                if (value == null)
                {
                    _Name = string.Empty;
                }
                else
                {
                    _Name = value;
                }
            }
        }
        
        /// <summary>
        /// Starts at 0.0 and never reads back as null, so a rate of 0.0 also stands for one that
        /// was never set or was set to null.
        /// </summary>
        public double? Rate
        {
            get
            {
                return _Rate;
            }
            set
            {
                if (!value.HasValue)
                {
                    _Rate = 0.0;
                }
                else
                {
                    _Rate = value;
                }
            }
        }
        /// <summary>
        /// Both flags are plain bools defaulting to false.
        /// </summary>
        public bool Active { get; set; }
        public bool IsMasterTax { get; set; }
    }
}
