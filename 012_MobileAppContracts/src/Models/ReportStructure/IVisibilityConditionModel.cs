/*
 * Ties visibility to a question id and an option id.
 */
namespace MobileApp.Contracts.Models.ReportStructure
{
    public interface IVisibilityConditionModel
    {
        string QuestionId { get; set; }

        int OptionId { get; set; }
    }
}
