/*
 * Groups the tasks of one TaskColor for display and exposes the matching palette color and a
 * visibility flag. IsVisible is not derived automatically: callers refresh it with
 * RefeshVisibility after the task list or its members' visibility change. TaskColor is set only by
 * the constructor, so Color needs no change notification of its own.
 */
using Application.Platform.Colors;
using Domain.Enums;
using Prism.Mvvm;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Linq;

namespace Application.MobileApp.DTOs
{
    public class ColorTaskDTO : BindableBase
    {
        #region Constructors

        public ColorTaskDTO()
        {
        }

        public ColorTaskDTO(TaskColor taskColor, ObservableCollection<TaskDTO> tasks)
        {
            TaskColor = taskColor;
            Tasks = tasks;
        }

        #endregion
        
        #region Methods

        public void RefeshVisibility()
        {
            // True when at least one task is visible; an empty collection gives false, and a null
            // Tasks, as left by the parameterless constructor, makes Any throw
            // ArgumentNullException.
            IsVisible = _tasks.Any(e => e.IsVisible);
        }

        #endregion

        #region Properties

        public Color Color
        {
            get
            {
                // Gray and any enum value not listed here fall through to the gray palette color.
                switch (TaskColor)
                {
                    case TaskColor.Red:
                        return TaskColors.RedTaskColor;
                    case TaskColor.Orange:
                        return TaskColors.OrangeTaskColor;
                    case TaskColor.Yellow:
                        return TaskColors.YellowTaskColor;
                    case TaskColor.Green:
                        return TaskColors.GreenTaskColor;
                    case TaskColor.Blue:
                        return TaskColors.BlueTaskColor;
                    default:
                        return TaskColors.GrayTaskColor;
                }
            }
        }

        private bool _isVisible;

        public bool IsVisible
        {
            get
            {
                return _isVisible;
            }

            set
            {
                if (_isVisible != value)
                {
                    _isVisible = value;
                    RaisePropertyChanged(nameof(IsVisible));
                }
            }
        }

        public TaskColor TaskColor { get; private set; }

        private ObservableCollection<TaskDTO> _tasks;

        public ObservableCollection<TaskDTO> Tasks
        {
            get
            {
                return _tasks;
            }

            set
            {
                if (_tasks != value)
                {
                    _tasks = value;
                    RaisePropertyChanged(nameof(Tasks));
                }
            }
        }

        #endregion
    }
}
