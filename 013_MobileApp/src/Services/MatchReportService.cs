/*
 * Service over the match report repository. Fetching a report and saving its answers both pass the
 * repository task through the ServiceBase RunBackground helper, with false as the second argument.
 */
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
    public class MatchReportService : ServiceBase, IMatchReportService
    {
        private readonly IMatchReportRepository _matchReportRepository;

        public MatchReportService(IMatchReportRepository matchReportRepository)
        {
            _matchReportRepository = matchReportRepository;
        }

        public async Task<IReportModel> GetMatchReport(Guid matchId, string reportTypeId, string reportUniqueId)
        {
            // false is the value MatchReportsService passes when suppressUnauthorizedError is
            // true, so both calls in this class always take that path.
            return await RunBackground(() =>
            {
                return _matchReportRepository.GetMatchReport(matchId, reportTypeId, reportUniqueId);
            }, false);
        }

        public async Task<IReportSaveResponse> SaveMatchReport(Guid matchId, string reportTypeId, string reportUniqueId, List<IReportPartAnswersModel> answers)
        {
            return await RunBackground(() =>
            {
                // The answers list is passed as given, and the report is identified by the match
                // id, report type id and unique id together.
                return _matchReportRepository.SaveMatchReport(matchId, reportTypeId, reportUniqueId, answers);
            }, false);
        }
    }
}
