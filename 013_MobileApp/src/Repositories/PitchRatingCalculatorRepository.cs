using System.Threading.Tasks;
using MobileApp.Contracts.Models.ReportStructure;
using MobileApp.Contracts.Repositories;

namespace MobileApp.Repositories
{
    /// <summary>
    /// Sends the day ratings of the contributing questions; the API answers with the rating option.
    /// </summary>
    public class PitchRatingCalculatorRepository : RepositoryBase, IPitchRatingCalculatorRepository
    {
        public async Task<ICalculatedPitchRating> GetCalculatedPitchRating(IPitchRatingCalculationModel model)
        {
            return await PostAsync<ICalculatedPitchRating>(ApiPath("pitchrating/calculate"), model);
        }
    }
}
