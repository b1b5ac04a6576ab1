/*
 * Service that gets a calculated pitch rating for a calculation model by passing the repository
 * call through the ServiceBase RunBackground helper with its default flag.
 */
using MobileApp.Contracts.Models.ReportStructure;
using MobileApp.Contracts.Repositories;
using MobileApp.Contracts.Services;
using MobileApp.Services.Base;
using System;
using System.Threading.Tasks;

namespace MobileApp.Services
{
    public class PitchRatingCalculatorService : ServiceBase, IPitchRatingCalculatorService
    {
        private IPitchRatingCalculatorRepository _calcRepo;

        public PitchRatingCalculatorService(IPitchRatingCalculatorRepository repo)
        {
            _calcRepo = repo;
        }

        public async Task<ICalculatedPitchRating> GetCalculatedPitchRating(IPitchRatingCalculationModel model)
        {
            return await RunBackground(() =>
            {
                // The model is passed on unchanged, and any checking of it is left to the
                // repository.
                return _calcRepo.GetCalculatedPitchRating(model);
            });
        }
    }
}
