/*
 * Wraps a list of Read items with the BaseModel result and locale fields. The list starts empty
 * and is replaced whole when ReadsList is set.
 */
using System.Collections.Generic;

namespace ValtaTra.Engage.Models
{
    public class Reads : BaseModel
    {
        private List<Read> _reads = new List<Read>();
        public List<Read> ReadsList
        {
            get
            {
                return _reads;
            }
            set
            {
                _reads = value;
            }
        }

    }

    /// <summary>
    /// One meter read.
    /// </summary>
    public class Read
    {
    }
}
