/*
 * A call result that also carries a list of app identifiers.
 */
using System.Collections.Generic;

namespace MobileApp.Common.ApiContainer
{
    public class AppsList : CallBase
    {
        public List<MobileAppIdentifier> Apps { get; set; }
    }
}
