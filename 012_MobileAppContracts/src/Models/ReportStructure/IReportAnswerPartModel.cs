/*
 * One piece of an answer: free text or an option, at a position index.
 */
namespace MobileApp.Contracts.Models.ReportStructure
{
    public interface IReportAnswerPartModel
    {
        string AnswerText { get; set; }
        int OptionId { get; set; }
        int Index { get; set; }
    }
}
