// Stand-in for the Xamarin.Forms.PancakeView package (assembly Xamarin.Forms.PancakeView): the rounded container,
// with the bindable properties its callers set.
using Xamarin.Forms;

namespace Xamarin.Forms.PancakeView
{
    /// <summary>A content view drawn with rounded corners; here it only holds the radius and shows its content.</summary>
    public class PancakeView : ContentView
    {
        public static readonly BindableProperty CornerRadiusProperty =
            BindableProperty.Create(nameof(CornerRadius), typeof(CornerRadius), typeof(PancakeView), default(CornerRadius));

        public CornerRadius CornerRadius
        {
            get { return (CornerRadius)GetValue(CornerRadiusProperty); }
            set { SetValue(CornerRadiusProperty, value); }
        }
    }
}
