/*
 * One page of content with its position, tab icon, news elements, main element and optional design
 * style, read from short JSON keys.
 */
using MobileApp.Common.Enums;
using MobileApp.DataObjects.Helper;
using MobileApp.Logic;
using MobileApp.Specific.Logic.ObvaDex;
using MobileApp.Ui.Helper;
using Newtonsoft.Json;
using System;

namespace MobileApp.Common.ApiContainer
{
    public class DataContentPage
    {
        #region Properties
        [JsonProperty("news")]
        public DataContentPageElement[] News { get; set; }
        [JsonProperty("id")]
        public int Id { get; set; }
        [JsonProperty("t")]
        public string Title { get; set; }
        [JsonProperty("p")]
        public int Position { get; set; }
        [JsonProperty("s")]
        public int State { get; set; }
        [JsonProperty("ti")]
        public string TabIcon { get; set; }
        [JsonProperty("dsp")]
        public DesignStylePage DesignStylePage { get; set; }
        [JsonProperty("e")]
        public DataContentPageElement Element { get; set; }
        /// <summary>
        /// Returns the page's own style first; otherwise it returns the given content's default
        /// page style, and DesignStylePage.Default when no content is passed.
        /// </summary>
        public DesignStylePage DesignStylePageSafe(DataContent dataContent)
        {
            if (DesignStylePage != null)
            {
                return DesignStylePage;
            }
            else
            {
                if(dataContent != null)
                {
                    return dataContent.DesignStyleSafe().PageDefault;
                }
                else
                {
                    return DesignStylePage.Default;
                }
            }
        }

        [JsonProperty("ty")] 
        public int Type { get; set; }

        /// <summary>
        /// A plain cast of Type, so the nullable result is never null, and an int outside the
        /// enum's defined values is still returned as that number.
        /// </summary>
        [JsonIgnore]
        public PageType? PageType
        {
            get
            {
                return (PageType)Type;
            }
        }
        #endregion
    }
}
