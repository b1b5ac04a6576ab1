/*
 * Reports the outcome of a meter read submission. It holds a success flag, whether the read went
 * by email, lists of validation errors and warnings, and a response Code.
 * MapErrorCodeFromValidationErrors derives Code by matching known error strings against a fixed
 * mapping, so it must run after both lists are filled.
 */
namespace CYVETO.Api.PublicInterface.Models
{
    using System.Collections.Generic;
    using System.Linq;
    using CYVETO.Api.PublicInterface.Interfaces;
    public class MeterReadResponse
    {
        public bool IsSuccess { get; set; }
        public bool SubmittedAsEmail { get; set; }
        public IList<string> ValidationErrors { get; set; }

        public IList<string> ValidationWarnings { get; set; }

        public MeterReadResponseCode Code { get; set; }

        /// <summary>
        /// Keys are the exact strings that may appear in ValidationErrors or ValidationWarnings.
        /// Matching is exact, so case or spacing differences find nothing.
        /// </summary>
        private static IDictionary<string, MeterReadResponseCode> responseCodeMapping = new Dictionary<string, MeterReadResponseCode>()
        {
            { "CollectionsInProcess", MeterReadResponseCode.Collections },
            { "MeterReadingTooLow", MeterReadResponseCode.ReadTooLow },
            { "MeterReadingUnknownError", MeterReadResponseCode.UnknownError },
            { "MeterReadHigherThanExpected", MeterReadResponseCode.ReadHigherThanExpected },
            { "MeterReadTooManyDigits", MeterReadResponseCode.TooManyDigits },
            { "MeterNotUpdateable", MeterReadResponseCode.MeterNotUpdateable },
            { "DuplicateReading", MeterReadResponseCode.DuplicateReading },
            { "MeterReadingNonBillable", MeterReadResponseCode.MeterReadingNonBillable }
        };

        /// <summary>
        /// Both lists must be non-null, since Any() on null throws. For each mapped key, errors are
        /// checked before warnings, and the first match sets Code and stops. When several keys are
        /// present, the key met first in the dictionary's enumeration order wins, whether it was an
        /// error or a warning. If nothing matches, Code keeps its previous value.
        /// </summary>
        public void MapErrorCodeFromValidationErrors()
        {

            if (this.ValidationErrors.Any() || this.ValidationWarnings.Any())
            {
                foreach (var key in MeterReadResponse.responseCodeMapping.Keys)
                {
                    if (this.ValidationErrors.Contains(key))
                    {
                        this.Code = MeterReadResponse.responseCodeMapping[key];
                        return;
                    }
                    else if (this.ValidationWarnings.Contains(key))
                    {
                        this.Code = MeterReadResponse.responseCodeMapping[key];
                        return;
                    }
                }
            }

        }
    }
}
