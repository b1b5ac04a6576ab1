/*
 * Describes one color filter chip: a border color, a count, a label and a border width that
 * toggles between 2 and 5 to mark selection. TaskColor is derived on each read by matching
 * BorderColor against the task palette, and that read also rewrites Description to the fixed label
 * for the matched color.
 */
using Application.MobileApp.Configurations;
using Application.Platform.Colors;
using Domain.Enums;
using Prism.Mvvm;
using System.Drawing;

namespace Application.MobileApp.DTOs
{
    public class TaskColorFilterDTO:BindableBase
    {
        #region Constructors

        /// <summary>
        /// BorderWidth starts at 2, the unselected width; the description passed here is replaced
        /// by a fixed label the first time TaskColor is read.
        /// </summary>
        public TaskColorFilterDTO(Color borderColor, string description)
        {
            BorderColor = borderColor;
            BorderWidth = 2;
            Count = 0;
            Description = description;
        }

        #endregion

        #region Methods

        public void ChangeBorderWidth()
        {
            // Toggles 2 to 5 and 5 to 2; any other width, e.g. 3, is not equal to 2 and so becomes
            // 2.
            BorderWidth = _borderWidth.Equals(2) ? 5 : 2;
        }

        public void ResetBorderWidth()
        {
            BorderWidth = 2;
        }

        /// <summary>
        /// Checks the palette colors in the order red, orange, yellow, green, blue; a border color
        /// matching none of them yields Gray with its own label. System.Drawing.Color equality also
        /// compares how a color was created, so only the exact palette values match.
        /// </summary>
        private TaskColor GetTaskColor()
        {
            if (_borderColor.Equals(TaskColors.RedTaskColor))
            {
                Description = "Vencidas";
                return TaskColor.Red;
            }

            if (_borderColor.Equals(TaskColors.OrangeTaskColor))
            {
                Description = "Por vencer";
                return TaskColor.Orange;
            }

            if (_borderColor.Equals(TaskColors.YellowTaskColor))
            {
                Description = "A tiempo";
                return TaskColor.Yellow;
            }

            if (_borderColor.Equals(TaskColors.GreenTaskColor))
            {
                Description = "Iniciadas";
                return TaskColor.Green;
            }

            if (_borderColor.Equals(TaskColors.BlueTaskColor))
            {
                Description = "Por iniciar";
                return TaskColor.Blue;
            }

            Description = "Sin agendar";
            return TaskColor.Gray;
        }

        #endregion

        #region Properties

        private Color _borderColor;

        public Color BorderColor
        {
            get
            {
                return _borderColor;
            }

            set
            {
                if (_borderColor != value)
                {
                    _borderColor = value;
                    RaisePropertyChanged(nameof(BorderColor));
                }
            }
        }

        private int _borderWidth;

        public int BorderWidth
        {
            get
            {
                return _borderWidth;
            }

            set
            {
                if (_borderWidth != value)
                {
                    _borderWidth = value;
                    RaisePropertyChanged(nameof(BorderWidth));
                }
            }
        }

        /// <summary>
        /// Starts at 0; because the field already is 0, the constructor raises no notification for
        /// it.
        /// </summary>
        private int _count;

        public int Count
        {
            get
            {
                return _count;
            }

            set
            {
                if (_count != value)
                {
                    _count = value;
                    RaisePropertyChanged(nameof(Count));
                }
            }
        }

        private string _description;

        public string Description
        {
            get
            {
                return _description;
            }

            set
            {
                if (_description != value)
                {
                    _description = value;
                    RaisePropertyChanged(nameof(Description));
                }
            }
        }

        /// <summary>
        /// Has no setter or notification of its own; each read re-runs GetTaskColor, which may
        /// raise a Description change.
        /// </summary>
        public TaskColor TaskColor
        {
            get
            {
                return GetTaskColor();
            }
        }

        #endregion
    }
}
