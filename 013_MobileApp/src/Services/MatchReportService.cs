using System;
using MobileApp.Contracts.Models;
using MobileApp.Services.Base;
using MobileApp.Contracts.Repositories;
using MobileApp.Contracts.Services;
using System.Threading.Tasks;
using System.Collections.Generic;
using MobileApp.Contracts.Models.ReportStructure;

namespace MobileApp.Services
{
    /// <summary>
    /// Service layer over the match report repository; loading and saving both run through the
    /// ServiceBase background runner.
    /// </summary>
    public class MatchReportService : ServiceBase, IMatchReportService
    {
        /// <summary>
        /// Despite its name, this field holds the match report repository.
        /// </summary>
        private readonly IMatchReportRepository _authenticationRepository;

        public MatchReportService(IMatchReportRepository authenticationRepository)
        {
            _authenticationRepository = authenticationRepository;
        }

        public async Task<IReportModel> GetMatchReport(Guid matchId, string reportTypeId, string reportUniqueId)
        {
            return await RunBackground(() =>
            {
                // The false argument changes how RunBackground behaves for these calls compared
                // with its default, which the other services use.
                return _authenticationRepository.GetMatchReport(matchId, reportTypeId, reportUniqueId);
            }, false);
        }

        public async Task<IReportSaveResponse> SaveMatchReport(Guid matchId, string reportTypeId, string reportUniqueId, List<IReportPartAnswersModel> answers)
        {
            return await RunBackground(() =>
            {
                return _authenticationRepository.SaveMatchReport(matchId, reportTypeId, reportUniqueId, answers);
            }, false);
        }
    }
}
