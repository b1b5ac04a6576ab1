/*
 * Holds a match's pitch rating answers and compares two sets by match id and the options chosen
 * per question. Equals walks this instance's matrix, finds the other's response with the same
 * QuestionId, and requires equal DayRatings counts and equal OptionIds in the same positions.
 * Value is never compared.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MobileApp.Contracts.Models.ReportStructure;

namespace MobileApp.Models.ReportStructure
{
    public class PitchRatingCalculationModel : IPitchRatingCalculationModel, IEquatable<PitchRatingCalculationModel>
    {
        public Guid MatchId { get; set; }
        public IRatingQuestionResponse[] PitchRatingMatrix { get; set; }

        public bool Equals(PitchRatingCalculationModel other)
        {
            if (other == null)
            {
                return false;
            }

            if (other.MatchId != MatchId)
            {
                return false;
            }

            foreach (var matrix in PitchRatingMatrix)
            {
                // Only the first response with this QuestionId is used if the other matrix holds
                // duplicates.
                var correspondingMatrix = other.PitchRatingMatrix.FirstOrDefault(m => m.QuestionId == matrix.QuestionId);

                if (correspondingMatrix == null)
                {
                    return false;
                }

                if (correspondingMatrix.DayRatings.Count != matrix.DayRatings.Count)
                {
                    return false;
                }

                // Comparison is by position: options [3,5] against [3,5] match, but [3,5] against
                // [5,3] do not.
                for (var i = 0; i < matrix.DayRatings.Count; i++)
                {
                    if (matrix.DayRatings[i].OptionId != correspondingMatrix.DayRatings[i].OptionId)
                    {
                        return false;
                    }
                }
            }

            // Questions present only in the other matrix are never checked, so a.Equals(b) can be
            // true while b.Equals(a) is false.
            return true;
        }
    }

    public class RatingQuestionResponse : IRatingQuestionResponse
    {
        public int QuestionId { get; set; }
        public string Code { get; set; }
        public List<IDayRating> DayRatings { get; set; }
    }

    public class CalculatedPitchRating : ICalculatedPitchRating
    {
        public int OptionId { get; set; }
    }

    public class DayRating : IDayRating
    {
        public int OptionId { get; set; }
        public int? Value { get; set; }
    }
}
