/*
 * Has the same signature as the pitch rating repository: a rating matrix in, a calculated pitch
 * rating option out.
 */
using System.Threading.Tasks;
using MobileApp.Contracts.Models.ReportStructure;

namespace MobileApp.Contracts.Services
{
    public interface IPitchRatingCalculatorService
    {
        Task<ICalculatedPitchRating> GetCalculatedPitchRating(IPitchRatingCalculationModel model);
    }
}
