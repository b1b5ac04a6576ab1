/*
 * Response holding a list of demo app identifiers.
 */
using System.Collections.Generic;

namespace MobileApp.DataObjects.App
{
    public class GetDemoAppsResponse : ResponseBase
    {
        #region ctor
        public GetDemoAppsResponse()
        {
            Apps = new List<MobileAppIdentifier>();
        }
        #endregion


        #region Properties
        /// <summary>
        /// Without JsonProperty its JSON key is simply Apps, and the constructor keeps it non-null
        /// when the key is absent.
        /// </summary>
        public List<MobileAppIdentifier> Apps { get; set; }
        #endregion
    }
}
