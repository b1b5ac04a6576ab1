/*
 * Request for a pitch rating: the match id and a rating matrix, one row per question.
 */
using System;

namespace MobileApp.Contracts.Models.ReportStructure
{
    public interface IPitchRatingCalculationModel
    {
        Guid MatchId { get; set; }
        IRatingQuestionResponse[] PitchRatingMatrix { get; set; }
    }
}
