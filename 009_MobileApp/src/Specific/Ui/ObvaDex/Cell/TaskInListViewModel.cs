/*
 * Wraps one ProjectTaskContainer for a list together with an IsSelected flag; both setters raise
 * PropertyChanged only when the new value differs, so bound views refresh on real changes only.
 */
using System.ComponentModel;

using WelvaVan.DataObjects.Business.Containers;

namespace MobileApp.Specific.Ui.ObvaDex.Cell
{
    public class TaskInListViewModel : INotifyPropertyChanged
    {
        private ProjectTaskContainer projectTask;
        private bool isSelected;

        public TaskInListViewModel()
        {
        }

        public ProjectTaskContainer ProjectTask 
        { 
            get { return projectTask; }
            set {
                if (value == projectTask)
                {
                    return;
                }
                projectTask = value;
                OnPropertyChanged("ProjectTask");
            }
        }

        public bool IsSelected 
        { 
            get { return isSelected; }
            // IsSelected starts false, so setting it to false on a fresh instance raises nothing.
            set {
                if (value == isSelected)
                {
                    return;
                }
                isSelected = value;
                OnPropertyChanged("IsSelected");
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
