/*
 * One row of the rating matrix: a question by id and code, with its day ratings.
 */
using System.Collections.Generic;

namespace MobileApp.Contracts.Models.ReportStructure
{
    public interface IRatingQuestionResponse
    {
        int QuestionId { get; set; }
        string Code { get; set; }
        List<IDayRating> DayRatings { get; set; }
    }
}
