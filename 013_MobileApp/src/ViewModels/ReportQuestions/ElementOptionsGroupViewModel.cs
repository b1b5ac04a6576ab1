/*
 * Is itself the list of options under one group name; ElementOptions just returns this instance
 * for binding.
 */
using System.Collections.Generic;

namespace MobileApp.ViewModels.ReportQuestions
{
    public class ElementOptionsGroupViewModel : List<ElementOptionViewModel>
    {
        public List<ElementOptionViewModel> ElementOptions => this;

        public string GroupName { get; set; }
    }
}
