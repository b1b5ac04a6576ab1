/*
 * Form element that carries a destination email with its subject and body, a thank-you message, an
 * empty-list label, a form type code and a list of email/object pairs.
 */
using System.Collections.Generic;

using Newtonsoft.Json;

namespace MobileApp.DataObjects.App
{   
    public class ElementForm : ElementBase
    {
        #region Constructors

        /// <summary>
        /// Creates ObjectsList empty, so a payload without ef_ol yields an empty list rather than
        /// null.
        /// </summary>
        public ElementForm()
        {
            ObjectsList = new List<FormObject>();
        }
        #endregion

        #region Properties

        [JsonProperty("c_e")]
        public string Email { get; set; }

        [JsonProperty("ef_es")]
        public string EmailSubject { get; set; }

        [JsonProperty("ef_eb")]
        public string EmailBody { get; set; }

        [JsonProperty("ef_tm")]
        public string ThanksMessage { get; set; }

        [JsonProperty("ef_olel")]
        public string ObjectsListEmptyLabel { get; set; }

        [JsonProperty("ef_ol")]
        public List<FormObject> ObjectsList { get; set; }

        [JsonProperty("ef_ft")]
        public int FormType { get; set; }

        #endregion
    }
}
