/*
 * A titled group of questions within a report part, with an Order for placement, guidance text and
 * optional links to another report of the match or to an external page.
 */
using System.Collections.Generic;

// ReSharper disable IdentifierTypo

namespace MobileApp.Contracts.Models
{
    public interface IReportSectionModel
    {
        int SectionId { get; set; }
        string SectionName { get; set; }
        string ShortLabel { get; set; }
        string Description { get; set; }
        string Guidelines { get; set; }
        bool IncludeInCalculation { get; set; }
        List<IReportQuestionModel> Questions { get; set; }
        int Order { get; set; }
        IInternalReportLink InternalReportLink { get; set; }
        IStringFieldModel ExternalReportLink { get; set; }
    }
}
