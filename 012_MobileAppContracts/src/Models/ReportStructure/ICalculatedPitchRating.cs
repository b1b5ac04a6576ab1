/*
 * Result of a pitch rating calculation: the id of the chosen option.
 */
namespace MobileApp.Contracts.Models.ReportStructure
{
    public interface ICalculatedPitchRating
    {
        int OptionId { get; set; }
    }
}
