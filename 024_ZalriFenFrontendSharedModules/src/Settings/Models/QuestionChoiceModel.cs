/*
 * Describes one selectable choice for the question given by QuestionId, with its text, a stored
 * value and a DataType from the onboarding enums.
 */
using ZalriFen.Frontend.Shared.Modules.OnBoarding.Enums;

namespace ZalriFen.Frontend.Shared.Modules.Settings.Models
{
    public class QuestionChoiceModel
    {
        public int QuestionId { get; set; }
        public int ChoiceId { get; set; }
        public string Text { get; set; }
        public string Value { get; set; }
        public DataType DataTypeId { get; set; }
    }
}
