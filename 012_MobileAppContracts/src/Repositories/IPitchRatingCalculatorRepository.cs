/*
 * Sends a match's rating matrix and returns the calculated pitch rating option.
 */
using System.Threading.Tasks;
using MobileApp.Contracts.Models.ReportStructure;

namespace MobileApp.Contracts.Repositories
{
    public interface IPitchRatingCalculatorRepository
    {
        Task<ICalculatedPitchRating> GetCalculatedPitchRating(IPitchRatingCalculationModel model);
    }
}
