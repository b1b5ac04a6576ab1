/*
 * Pairs a string id with a display label.
 */
namespace MobileApp.Contracts.Models.ReportStructure
{
    public interface IReportQuestionDuplicateModel
    {
        string Id { get; set; }
        string Label { get; set; }
    }
}
