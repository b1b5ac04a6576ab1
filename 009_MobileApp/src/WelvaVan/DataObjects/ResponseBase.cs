/*
 * Base for the response types, carrying a list of warnings and a list of errors as
 * ResponseStatusItem entries.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace WelvaVan.DataObjects
{
    [DataContract]
    public class ResponseBase
    {
        /// <summary>
        /// The constructor fills both lists with empty lists, so items can be added to a new
        /// response without a null check.
        /// </summary>
        public ResponseBase()
        {
            Warnings = new List<ResponseStatusItem>();
            Errors = new List<ResponseStatusItem>();
        }

        [DataMember(Name = "warnings")]
        public List<ResponseStatusItem> Warnings { get; set; }
        [DataMember(Name = "errors")]
        public List<ResponseStatusItem> Errors { get; set; }
    }
}
