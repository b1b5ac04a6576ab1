/*
 * Groups help questions under a category name with a visibility flag.
 */
using System.Collections.Generic;

namespace CYVETO.Api.PublicInterface.Models
{
    public class HelpAndAdviceCategory
    {
        public string CategoryName { get; set; }
        public List<HelpAndAdviceQuestion> HelpAndAdviceQuestions { get; set; }  
        public bool IsVisible { get; set; }
        
        /// <summary>
        /// Leaves the name and list null and IsVisible false.
        /// </summary>
        public HelpAndAdviceCategory()
        {

        }

        /// <summary>
        /// Stores the list as passed and leaves IsVisible false until set separately.
        /// </summary>
        public HelpAndAdviceCategory(string categoryName, List<HelpAndAdviceQuestion> helpAndAdviceQuestions)
        {
            CategoryName = categoryName;
            HelpAndAdviceQuestions = helpAndAdviceQuestions;
        }
    }
}
