/*
 * Represents a category that is itself an observable collection of its questions. The constructor
 * builds every question view model up front into a private list. The category's own contents hold
 * those questions only while it is expanded, so a grouped list shows rows only under expanded
 * categories. Changing Expanded raises notifications for Expanded and StateIcon and then adds or
 * clears the rows.
 */
using System.Collections.Specialized;
using System.ComponentModel;
using Xamarin.Forms;

namespace MobileApp.Shared.ViewModels
{
    public class HelpAndAdviceCategoryViewModel: Helpers.ObservableRangeCollection<HelpAndAdviceQuestionViewModel>, INotifyPropertyChanged
    {
        bool _expanded;
        /// <summary>
        /// The full question list, built once; the base collection is filled from it or emptied as
        /// the category expands or collapses.
        /// </summary>
        private Helpers.ObservableRangeCollection<HelpAndAdviceQuestionViewModel> questions = new Helpers.ObservableRangeCollection<HelpAndAdviceQuestionViewModel>();

        public HelpAndAdviceCategoryViewModel(CYVETO.Api.PublicInterface.Models.HelpAndAdviceCategory helpAndAdviceCategory, bool expanded = false)
        {
            HelpAndAdviceCategory = helpAndAdviceCategory;
            _expanded = expanded;

            // A null category or a null question collection throws here.
            foreach (CYVETO.Api.PublicInterface.Models.HelpAndAdviceQuestion helpAndAdviceQuestion in helpAndAdviceCategory.HelpAndAdviceQuestions)
            {
                questions.Add(new HelpAndAdviceQuestionViewModel(helpAndAdviceQuestion));
            }

            if (expanded)
                AddRange(questions, NotifyCollectionChangedAction.Add);
        }

        /// <summary>
        /// Leaves HelpAndAdviceCategory null, so reading CategoryName would throw.
        /// </summary>
        public HelpAndAdviceCategoryViewModel()
        {
        }

        public bool Expanded
        {
            get { return _expanded; }
            set 
            {   if (_expanded != value)
                {
                    _expanded = value; 
                    OnPropertyChanged(new PropertyChangedEventArgs(nameof(Expanded))); 
                    OnPropertyChanged(new PropertyChangedEventArgs(nameof(StateIcon))); 
                    if (_expanded)
                    {
                        AddRange(questions, NotifyCollectionChangedAction.Add);
                    }
                    else
                    {
                        Clear();
                    }
                }
            }
        }

        public string StateIcon
        {
            get
            {
                // The icon follows Expanded, which is why the setter also raises StateIcon.
                if(Expanded)
                {
                    return "expanding_listview_arrow_down.png";
                }
                else
                {
                    return "expanding_listview_arrow_up.png";
                }
            }
        }

        public string CategoryName
        {
            get
            {
                return HelpAndAdviceCategory.CategoryName;
            }
        }


        public CYVETO.Api.PublicInterface.Models.HelpAndAdviceCategory HelpAndAdviceCategory { get; set; }

    }
}
