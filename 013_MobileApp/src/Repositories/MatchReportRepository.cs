/*
 * Reads and saves one match report through the repository base: both calls build the same path
 * with ReportPath, then GetAsync fetches the report or PostAsync sends the list of part answers,
 * each returning the response as the given model type.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using MobileApp.Contracts.Models;
using MobileApp.Contracts.Models.ReportStructure;
using MobileApp.Contracts.Repositories;

namespace MobileApp.Repositories
{
    /// <summary>
    /// One report of a match: GET reads it, POST of the part answers saves it. The report type and
    /// unique id go in the query only when given.
    /// </summary>
    public class MatchReportRepository : RepositoryBase, IMatchReportRepository
    {
        public async Task<IReportModel> GetMatchReport(Guid matchId, string reportTypeId, string reportUniqueId)
        {
            return await GetAsync<IReportModel>(ReportPath(matchId, reportTypeId, reportUniqueId));
        }

        public async Task<IReportSaveResponse> SaveMatchReport(Guid matchId, string reportTypeId, string reportUniqueId,
            List<IReportPartAnswersModel> answers)
        {
            return await PostAsync<IReportSaveResponse>(ReportPath(matchId, reportTypeId, reportUniqueId), answers);
        }

        /// <summary>
        /// Builds the ApiPath of matches/{matchId}/report and appends only the non-empty ids,
        /// escaped. For example, type "A B" with no unique id gives the path followed by
        /// ?reportTypeId=A%20B.
        /// </summary>
        private static string ReportPath(Guid matchId, string reportTypeId, string reportUniqueId)
        {
            var query = new List<string>();
            if (!string.IsNullOrEmpty(reportTypeId))
            {
                query.Add("reportTypeId=" + Uri.EscapeDataString(reportTypeId));
            }
            if (!string.IsNullOrEmpty(reportUniqueId))
            {
                query.Add("reportUniqueId=" + Uri.EscapeDataString(reportUniqueId));
            }
            var path = ApiPath($"matches/{matchId}/report");
            // With no query parts the path stays bare, so no trailing "?" is sent. Two parts are
            // joined with "&", the type id first.
            return query.Count == 0 ? path : path + "?" + string.Join("&", query);
        }
    }
}
