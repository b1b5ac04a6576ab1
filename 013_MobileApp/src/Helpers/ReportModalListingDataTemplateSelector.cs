/*
 * Selects templates for question rows in a modal listing. Unlike the main listing selector, it
 * never writes TemplateType and it supports the fullscreen picker question type. Any non-question
 * view model, NotSet or unmatched question type is logged and gets UnknownTypeTemplate, while
 * items that are not IReportViewModel throw.
 */
using System.Linq;
using MobileApp.Contracts.Enums;
using MobileApp.Models;
using MobileApp.ViewModels.ReportQuestions;
using Xamarin.Forms;

namespace MobileApp.Helpers
{
    public class ReportModalListingDataTemplateSelector : DataTemplateSelector
    {
        public DataTemplate MultichoiceRadioTemplate { get; set; }
        public DataTemplate MultichoicePickerTemplate { get; set; }
        public DataTemplate TextInputTemplate { get; set; }
        public DataTemplate NumberInputTemplate { get; set; }
        public DataTemplate UnknownTypeTemplate { get; set; }
        public DataTemplate FullscreenPickerTemplate { get; set; }

        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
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
                    case ReportQuestionType.NotSet:
                        break;
                    case ReportQuestionType.TextField:
                        return TextInputTemplate;
                    case ReportQuestionType.PlayerField:
                    case ReportQuestionType.OfficialField:
                        return NumberInputTemplate;
                    case ReportQuestionType.MultiChoice:
                        // The dropdown rule here has only two conditions: more than four options,
                        // or any label over 12 characters. So four options with 11-character
                        // labels stay as radio buttons here, unlike in the main listing.
                        if (reportQuestionVM.Question.Options.Count > 4 ||
                            reportQuestionVM.Question.Options.Any(o => o.Label.Length > 12))
                        {
                            return MultichoicePickerTemplate;
                        }

                        return MultichoiceRadioTemplate;
                    case ReportQuestionType.FullscreenPicker:
                        return FullscreenPickerTemplate;
                }
            }

            ExceptionHelper.Handle("Unknown ReportQuestionVM type (Modal)");
            return UnknownTypeTemplate;
        }
    }
}
