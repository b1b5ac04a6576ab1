/*
 * Base for API call results, with errors and warnings read from the JSON keys "errs" and "warns".
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace MobileApp.Common.ApiContainer
{
    public class CallBase
    {
        public CallBase()
        {
            this.Errors = new List<CallErrorContainer>();
            this.Warnings = new List<CallWarningContainer>();
        }

        [JsonProperty("errs")]
        public IList<CallErrorContainer> Errors { get; private set; }

        [JsonProperty("warns")]
        public IList<CallWarningContainer> Warnings { get; private set; }

        public bool IsSuccess
        {
            get
            {
                // A null list counts as empty, so a result without errors is a success.
                return Errors == null || Errors.Count == 0;
            }
        }
    }
}
