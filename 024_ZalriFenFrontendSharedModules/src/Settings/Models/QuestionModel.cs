/*
 * Describes a question in a question set and can form a tree through SubQuestions. It carries its
 * control type, a required flag, the selectable choices and the current answer. Nothing is
 * initialised, so SubQuestions, Choices and Answer can be null.
 */
using ZalriFen.Frontend.Shared.Modules.OnBoarding.Enums;
using System.Collections.Generic;
using ZalriFen.Frontend.Shared.Modules.Settings.Models;

namespace ZalriFen.Frontend.Shared.Modules.Settings.Models
{
    public class QuestionModel
    {
        public int QuestionId { get; set; }
        public int QuestionSetId { get; set; }
        public string Key { get; set; }
        public string Text { get; set; }
        public ControlType ControlType { get; set; }
        public bool IsRequired { get; set; }
        public List<QuestionModel> SubQuestions { get; set; }
        public AnswerModel Answer { get; set; }
        public List<QuestionChoiceModel> Choices { get; set; }
    }
}
