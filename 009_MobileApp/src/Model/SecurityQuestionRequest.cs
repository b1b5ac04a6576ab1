/*
 * Request data pairing a question id and an answer with a user name and a language value.
 */
namespace MobileApp.Model {
    public class SecurityQuestionRequest {
        public int QuestionId { get; set; }
        public string Answer { get; set; }
        public string UserName { get; set; }
        public string Language { get; set; }
    }
}
