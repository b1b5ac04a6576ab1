/*
 * A Label with a curved background, made of a nullable colour and a corner radius of 12 by
 * default, plus an extra line-limit value. The curve settings are bindable properties.
 * MaxLinesExtended is a plain field that raises its own change notice.
 */
using Xamarin.Forms;

namespace MobileApp.Ui.Extension
{
    public class LabelExtended:Label
    {
        int maxLinesExtended;

        /// <summary>
        /// This is not a BindableProperty, so it cannot be the target of a binding. The setter
        /// raises PropertyChanged on every assignment, even when the value stays the same.
        /// </summary>
        public int MaxLinesExtended
        {
            get { return maxLinesExtended; }
            set {
                    maxLinesExtended = value;
                    OnPropertyChanged("MaxLinesExtended");
            }
        }

        public static readonly BindableProperty CurvedCornerRadiusProperty =
            BindableProperty.Create("CurvedCornerRadius", typeof(double), typeof(LabelExtended), 12.0);

        public double CurvedCornerRadius
        {
            get { return (double)GetValue(CurvedCornerRadiusProperty); }
            set { SetValue(CurvedCornerRadiusProperty, value); }
        }

        /// <summary>
        /// A null default means no curved background colour is set. Any Color value turns it on.
        /// </summary>
        public static readonly BindableProperty CurvedBackgroundColorProperty =
            BindableProperty.Create("CurvedBackgroundColor", typeof(Color?), typeof(LabelExtended), null);

        public Color? CurvedBackgroundColor
        {
            get { return (Color?)GetValue(CurvedBackgroundColorProperty); }
            set { SetValue(CurvedBackgroundColorProperty, value); }
        }
    }
}
