/*
 * Picks the list template for each row of a report listing by view model type, and for report
 * questions by question type. For questions, it also records the chosen layout in the view model's
 * TemplateType. Items that are not IReportViewModel throw. Unmatched question types and unlisted
 * view model types are reported to crash tracking and get UnknownTypeTemplate.
 */
using System.Linq;
using MobileApp.Contracts.Enums;
using MobileApp.Models;
using MobileApp.ViewModels.ReportQuestions;
using Xamarin.Forms;

namespace MobileApp.Helpers
{
    public class ReportListingDataTemplateSelector : DataTemplateSelector
    {
        /// <summary>
        /// Each template is set by whoever creates the selector; one left unset is returned as
        /// null.
        /// </summary>
        public DataTemplate SectionHeaderTemplate { get; set; }
        public DataTemplate MultichoiceRadioTemplate { get; set; }
        public DataTemplate GroupedMultichoiceRadioTemplate { get; set; }
        public DataTemplate MultichoicePickerTemplate { get; set; }
        public DataTemplate GroupedMultichoicePickerTemplate { get; set; }
        public DataTemplate TextInputTemplate { get; set; }
        public DataTemplate NumberInputTemplate { get; set; }
        public DataTemplate UnknownTypeTemplate { get; set; }
        public DataTemplate DuplicateReportHeaderTemplate { get; set; }
        public DataTemplate ReportHeaderTemplate { get; set; }
        public DataTemplate SectionLinkTemplate { get; set; }
        public DataTemplate ModalListInputTemplate { get; set; }

        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
            // A wrong item type throws instead of falling back, and the message includes the
            // item's string form.
            if (!(item is IReportViewModel itemVM))
            {
                throw new System.Exception(string.Format("Unexpected item type in ReportListingDataTemplateSelector: {0}",
                    item));
            }

            if (itemVM is ReportQuestionViewModel)
            {
                var reportQuestionVM = (ReportQuestionViewModel) item;
                switch (reportQuestionVM.Question.MobileQuestionType)
                {
                    case ReportQuestionType.TextField:
                        reportQuestionVM.TemplateType = ListingDataTemplateType.Text;
                        return TextInputTemplate;
                    case ReportQuestionType.PlayerField:
                    case ReportQuestionType.OfficialField:
                        reportQuestionVM.TemplateType = ListingDataTemplateType.Number;
                        return NumberInputTemplate;
                    case ReportQuestionType.MultiChoice:
                        // A multi-choice question uses a dropdown when its options would crowd
                        // radio buttons: more than four options, any label over 12 characters, or
                        // more than three options with a label over 10. Four options with an
                        // 11-character label hit the third rule, while three options with
                        // 11-character labels stay as radio buttons.
                        if (reportQuestionVM.Question.Options.Count > 4 
                        || reportQuestionVM.Question.Options.Any(o => o.Label.Length > 12) 
                        || (reportQuestionVM.Question.Options.Count > 3 
                            && reportQuestionVM.Question.Options.Any(o => o.Label.Length > 10)))
                        {
                            reportQuestionVM.TemplateType = ListingDataTemplateType.MultiChoiceDropdown;
                            // IsGrouped selects the grouped variant of either layout.
                            return reportQuestionVM.IsGrouped ? GroupedMultichoicePickerTemplate : MultichoicePickerTemplate;
                        }
                        
                        reportQuestionVM.TemplateType = ListingDataTemplateType.MultiChoiceRadioButtons;
                        return reportQuestionVM.IsGrouped ? GroupedMultichoiceRadioTemplate : MultichoiceRadioTemplate;
                    case ReportQuestionType.ModalListInput:
                        reportQuestionVM.TemplateType = ListingDataTemplateType.Modal;
                        return ModalListInputTemplate;
                    // NotSet records Unknown and then breaks out to the unknown template below.
                    // Question types with no case here reach that template too, but without
                    // setting TemplateType.
                    case ReportQuestionType.NotSet:
                        reportQuestionVM.TemplateType = ListingDataTemplateType.Unknown;
                        break;
                }
            }
            else if (itemVM is ReportHeaderViewModel)
            {
                // Header, part, section and link view models map to fixed templates and leave
                // TemplateType untouched.
                return ReportHeaderTemplate;
            }
            else if (itemVM is ReportPartViewModel)
            {
                return DuplicateReportHeaderTemplate;
            }
            else if (itemVM is ReportSectionViewModel)
            {
                return SectionHeaderTemplate;
            }
            else if (itemVM is SectionLinkViewModel)
            {
                return SectionLinkTemplate;
            }

            // Reached by unmatched question types and unlisted view model types; the error is
            // logged, but the row still renders.
            ExceptionHelper.Handle("Unknown ReportQuestionVM type");
            return UnknownTypeTemplate;
        }
    }
}
