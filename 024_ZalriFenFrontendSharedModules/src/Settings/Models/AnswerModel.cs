/*
 * Holds one answer to a question in a question set, with an optional choice id and a string value.
 */
namespace ZalriFen.Frontend.Shared.Modules.Settings.Models
{
    public class AnswerModel
    {
        public int AnswerId { get; set; }
        public int QuestionSetId { get; set; }
        public int QuestionId { get; set; }
        public int? ChoiceId { get; set; }
        public string Value { get; set; }
    }
}
