using MobileApp.Dictionaries;
using MobileApp.Extensions;
using Newtonsoft.Json;
using System.Collections.ObjectModel;
using System.Linq;

namespace MobileApp.Model
{
    /// <summary>
    /// Selects a problem or work-done template by id and builds the text shown for it. Every
    /// property that lists templates reads the current DictionariesRepo singleton again, so results
    /// follow later changes to that repository. A new instance starts with TemplateId -1 and an
    /// empty Description.
    /// </summary>
    public class RequestTemplate : BaseModel
    {
        [JsonProperty("template_id")]
        public int TemplateId { get; set; }

        [JsonProperty("description")]
        public string Description { get; set; }

        public RequestTemplate()
        {
            TemplateId = -1;
            Description = string.Empty;
        }

        [JsonIgnore]
        public int ProblemTemplateIndex
        {
            get
            {
                // Gives -1 when no problem template (GroupTypeId 1) has this TemplateId, including
                // the default -1.
                return ProblemTemplates.IndexOf(ProblemTemplates.Where(pt => pt.TemplateId == TemplateId).FirstOrDefault());
            }
            set
            {
                // A value of -1 leaves TemplateId unchanged. Any other index must be within
                // ProblemTemplates, or ElementAt throws ArgumentOutOfRangeException.
                if (value != -1)
                    TemplateId = ProblemTemplates.ElementAt(value).TemplateId;
            }
        }

        [JsonIgnore]
        public int WorkDoneTemplateIndex
        {
            get
            {
                // Same lookup as ProblemTemplateIndex, but over the work templates (GroupTypeId
                // 2).
                return WorkTemplates.IndexOf(WorkTemplates.Where(pt => pt.TemplateId == TemplateId).FirstOrDefault());
            }
            set
            {
                if (value != -1)
                    TemplateId = WorkTemplates.ElementAt(value).TemplateId;
            }
        }

        [JsonIgnore]
        public ObservableCollection<Template> ProblemTemplates => DictionariesRepo.getInstance().Templates.Where(t => t.GroupTypeId == 1).ToObservableCollection();

        [JsonIgnore]
        public ObservableCollection<Template> WorkTemplates => DictionariesRepo.getInstance().Templates.Where(t => t.GroupTypeId == 2).ToObservableCollection();

        [JsonProperty("template_text")]
        public string TemplateText => DictionariesRepo.getInstance().Templates.Where(pt => pt.TemplateId == TemplateId).FirstOrDefault()?.TemplateText;

        public string ToProblemString()
        {
            var template = DictionariesRepo.getInstance().Templates.Where(pt => pt.TemplateId == TemplateId).FirstOrDefault();

            // For example, group "G", text "T" and Description "D" give "G: T[D]". An empty
            // Description gives "G: T". An unknown id gives ": ".
            string templateText = template?.GroupName + ": " + (string.IsNullOrEmpty(Description) ? TemplateText : TemplateText + "[" + Description + "]");

            return templateText;
        }

    }
}
