using System;
using Xamarin.Forms;

namespace MobileApp.Ui.Controls
{
    /// <summary>
    /// Drawing surface: DrawLine and Clear are handed to the platform renderer (010 Droid
    /// Canvas2DRenderer), which draws with CurrentLineColor.
    /// </summary>
    public class Canvas2D : View
    {
        public static readonly BindableProperty CurrentLineColorProperty =
            BindableProperty.Create(nameof(CurrentLineColor), typeof(Color), typeof(Canvas2D), Color.Black);

        public event EventHandler<VectorEventArgs> DrawLineRequested;

        public event EventHandler ClearRequested;

        public Color CurrentLineColor
        {
            get { return (Color)GetValue(CurrentLineColorProperty); }
            set { SetValue(CurrentLineColorProperty, value); }
        }

        public void DrawLine(VectorEventArgs line)
        {
            DrawLineRequested?.Invoke(this, line);
        }

        public void Clear(EventArgs e)
        {
            ClearRequested?.Invoke(this, e ?? EventArgs.Empty);
        }
    }
}
