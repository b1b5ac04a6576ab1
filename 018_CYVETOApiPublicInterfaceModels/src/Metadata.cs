/*
 * Groups lookup lists: contact-us reasons as strings, and the no-action periods.
 */
using System.Collections.Generic;
namespace CYVETO.Api.PublicInterface.Models
{
    public class Metadata
    {
        public IEnumerable<string> ContactUsReasons { get; set; }
        public IEnumerable<NoActionPeriodItem> NoActionPeriods { get; set; }
    }
}
