// Stand-in for the XamSvg.XamForms package: a view showing an svg ("res:" embedded name, "string:" inline svg, or a file), written from its callers.
using System;
using System.Windows.Input;
using Xamarin.Forms;
using XamSvg.Shared.Cross;

namespace XamSvg.XamForms
{
    /// <summary>
    /// Holds the svg source and fill mode; a tap raises Clicked and runs ClickedCommand.
    /// </summary>
    public class SvgImage : View
    {
        public static readonly BindableProperty SvgProperty =
            BindableProperty.Create(nameof(Svg), typeof(string), typeof(SvgImage));

        public static readonly BindableProperty FillModeProperty =
            BindableProperty.Create(nameof(FillMode), typeof(SvgFillMode), typeof(SvgImage), SvgFillMode.Fill);

        public static readonly BindableProperty ClickedCommandProperty =
            BindableProperty.Create(nameof(ClickedCommand), typeof(ICommand), typeof(SvgImage));

        public SvgImage()
        {
            GestureRecognizers.Add(new TapGestureRecognizer
            {
                Command = new Command(() =>
                {
                    Clicked?.Invoke(this, EventArgs.Empty);
                    if (ClickedCommand != null && ClickedCommand.CanExecute(null))
                    {
                        ClickedCommand.Execute(null);
                    }
                })
            });
        }

        /// <summary>
        /// Raised on a tap, before ClickedCommand runs.
        /// </summary>
        public event EventHandler Clicked;

        public string Svg
        {
            get { return (string)GetValue(SvgProperty); }
            set { SetValue(SvgProperty, value); }
        }

        public SvgFillMode FillMode
        {
            get { return (SvgFillMode)GetValue(FillModeProperty); }
            set { SetValue(FillModeProperty, value); }
        }

        public ICommand ClickedCommand
        {
            get { return (ICommand)GetValue(ClickedCommandProperty); }
            set { SetValue(ClickedCommandProperty, value); }
        }
    }
}
