/*
 * Holds the bindable state of one task entry: the chosen ProjectTaskContainer, a collection of
 * tasks with an integer SelectedTask, edit, add and delete permissions, a time, texts for a new
 * task, and three request flags. Each setter stores the value and raises PropertyChanged only when
 * it differs from the current one, so assigning the same value again notifies nobody. Every
 * instance also takes a VirtualIdentifier from a counter shared by all instances.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;

using WelvaVan.DataObjects.Business.Containers;

namespace MobileApp.Specific.Ui.ObvaDex.Cell
{
    public class TaskContainerViewModel : INotifyPropertyChanged
    {
        /// <summary>
        /// Each constructor decrements this before reading it, so the first instance gets
        /// int.MaxValue - 1, the next int.MaxValue - 2, and so on downward.
        /// </summary>
        static int virtualTaskContainerId = int.MaxValue;

        public int VirtualIdentifier { get; }

        private ProjectTaskContainer projectTask;
        private string newTaskName;
        private string newTaskCode;
        private bool canEdit;
        private bool canAdd;
        private bool canDelete;
        private TimeSpan time;
        private ObservableCollection<ProjectTaskContainer> tasks;
        private int selectedTask;
        private bool newTaskRequest;
        private bool removeTaskRequest;
        private bool saveNewTaskRequest;

        public TaskContainerViewModel()
        {
            VirtualIdentifier = --virtualTaskContainerId;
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
                // PickerTitle is also raised because it is computed from projectTask and has no
                // setter of its own to notify.
                OnPropertyChanged("ProjectTask");
                OnPropertyChanged("PickerTitle");
            }
        }

        public string NewTaskName 
        {
            get { return newTaskName; }
            // Strings compare by value here, so assigning an equal string raises no event.
            set {
                if (value == newTaskName)
                {
                    return;
                }
                newTaskName = value;
                OnPropertyChanged("NewTaskName");
            }
        }

        public string NewTaskCode 
        { 
            get { return newTaskCode; }
            set {
                if (value == newTaskCode)
                {
                    return;
                }
                newTaskCode = value;
                OnPropertyChanged("NewTaskCode");
            }
        }

        /// <summary>
        /// Falls back to "-" while no task is chosen.
        /// </summary>
        public string PickerTitle => projectTask != null ? projectTask.ProjectTaskName : "-";

        public bool CanEdit 
        { 
            get { return canEdit; }
            set {
                if (value == canEdit)
                {
                    return;
                }
                canEdit = value;
                OnPropertyChanged("CanEdit");
            }
        }

        public bool CanAdd
        {
            get { return canAdd; }
            set {
                if (value == canAdd)
                {
                    return;
                }
                canAdd = value;
                OnPropertyChanged("CanAdd");
            }
        }

        public bool CanDelete
        {
            get { return canDelete; }
            set {
                if (value == canDelete)
                {
                    return;
                }
                canDelete = value;
                OnPropertyChanged("CanDelete");
            }
        }

        public TimeSpan Time 
        {
            get { return time; }
            set {
                // TimeSpan equality compares ticks, so only a real change of duration notifies.
                if (value == time)
                {
                    return;
                }
                time = value;
                OnPropertyChanged("Time");
            }
        }

        public ObservableCollection<ProjectTaskContainer> Tasks 
        { 
            get { return tasks; }
            set {
                // Replacing the collection notifies Tasks; adding or removing items inside it is
                // reported by the ObservableCollection itself, not by this setter.
                if (value == tasks)
                {
                    return;
                }
                tasks = value;
                OnPropertyChanged("Tasks");
            }
        }

        public int SelectedTask 
        { 
            get { return selectedTask; }
            set {
                if (value == selectedTask)
                {
                    return;
                }
                selectedTask = value;
                OnPropertyChanged("SelectedTask");
            }
        }

        public bool NewTaskRequest
        {
            get { return newTaskRequest; }
            // Like the other request flags, it notifies only on a change of value, so a listener
            // sees true again only after the flag was set back to false.
            set {
                if (value == newTaskRequest)
                {
                    return;
                }
                newTaskRequest = value;
                OnPropertyChanged("NewTaskRequest");
            }
        }

        public bool RemoveTaskRequest
        {
            get { return removeTaskRequest; }
            set {
                if (value == removeTaskRequest)
                {
                    return;
                }
                removeTaskRequest = value;
                OnPropertyChanged("RemoveTaskRequest");
            }
        }

        public bool SaveNewTaskRequest
        {
            get { return saveNewTaskRequest; }
            set {
                if (value == saveNewTaskRequest)
                {
                    return;
                }
                saveNewTaskRequest = value;
                OnPropertyChanged("SaveNewTaskRequest");
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// The setters pass names explicitly; called with no argument, CallerMemberName fills in
        /// the calling member's name.
        /// </summary>
        public void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = null)
        {
            // Does nothing when no handler is attached.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
