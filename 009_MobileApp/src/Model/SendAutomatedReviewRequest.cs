/*
 * Request for sending an automated review message to a list of recipients, with timing fields,
 * merchant identifiers and a token, all held as strings.
 */
using System.Collections.Generic;

namespace MobileApp.Model
{
    public class SendAutomatedReviewRequest
    {
        public string requestType { get; set; }
        public string start { get; set; }
        public string time { get; set; }
        /// <summary>
        /// Null until assigned; no list is created by default.
        /// </summary>
        public List<string> recepients { get; set; }
        public string reviewMessage { get; set; }
        public string automatedReviewRequest { get; set; }
        public string merchantAccountId { get; set; }
        public string merchantId { get; set; }
        public string optinDelayTime { get; set;}
        public string token { get; set; }
    }
}
