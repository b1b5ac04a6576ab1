/*
 * Pairs a help question's description with an article id string and the Company it applies to.
 */
using CYVETO.Api.PublicInterface.Models.Enums;

namespace CYVETO.Api.PublicInterface.Models
{
    public class HelpAndAdviceQuestion
    {
        public string QuestionDescription { get; set; }
        
        public string EGainArticleID { get; set; }
        
        public Company Company { get; set; }
  
        /// <summary>
        /// Leaves all three members null or default.
        /// </summary>
        public HelpAndAdviceQuestion()
        {

        }

        /// <summary>
        /// Keeps the article id as a string, exactly as passed.
        /// </summary>
        public HelpAndAdviceQuestion(string questionDescription, string eGainArticleID, Company company)
        {
            QuestionDescription = questionDescription;
            EGainArticleID = eGainArticleID;
            Company = company;
        }

    }
}
