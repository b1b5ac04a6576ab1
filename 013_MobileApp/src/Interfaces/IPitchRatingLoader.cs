using System.Threading.Tasks;
using MobileApp.Contracts.Models;
using MobileApp.Contracts.Models.ReportStructure;

namespace MobileApp.Interfaces
{
    /// <summary>
    /// Works out the pitch rating of a pitch rating question from the answers on screen.
    /// </summary>
    public interface IPitchRatingLoader
    {
        Task<ICalculatedPitchRating> LoadPitchRating(IReportQuestionModel question);
    }
}
