/*
 * Shows the Bancontact logo image with the scheme's name in a label beside it, eight units apart.
 */
namespace MobileApp.Shared.ViewControls.Bancontact;

/// <summary>
/// The Bancontact logo, with the scheme's name beside it unless IsTextVisible is off.
/// </summary>
public class BancontactLogoControl : HorizontalStackLayout
{
    /// <summary>
    /// The default is true, which matches the label's initial visibility. The callback only needs
    /// to hide or show the label on later changes.
    /// </summary>
    public static readonly BindableProperty IsTextVisibleProperty =
        BindableProperty.Create(nameof(IsTextVisible), typeof(bool), typeof(BancontactLogoControl), true, propertyChanged: (b, _, n) => ((BancontactLogoControl)b)._text.IsVisible = (bool)n);

    private readonly Label _text = new() { Text = "Bancontact", VerticalOptions = LayoutOptions.Center };

    public BancontactLogoControl()
    {
        Spacing = 8;
        Children.Add(new Image { Source = "logo_bancontact", HeightRequest = 32 });
        Children.Add(_text);
    }

    public bool IsTextVisible { get => (bool)GetValue(IsTextVisibleProperty); set => SetValue(IsTextVisibleProperty, value); }
}
