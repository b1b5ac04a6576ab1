/*
 * One rating in the matrix: an option id with a nullable value.
 */
namespace MobileApp.Contracts.Models.ReportStructure
{
    public interface IDayRating
    {
        int OptionId { get; set; }
        int? Value { get; set; }
    }
}
