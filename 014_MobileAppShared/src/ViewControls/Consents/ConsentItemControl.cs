using ZalriFen.Frontend.Shared.Modules.Consents.Models;

namespace MobileApp.Shared.ViewControls.Consents;

/// <summary>
/// A third party with access to the account (its binding context): its logo and name.
/// </summary>
public class ConsentItemControl : Grid
{
    public ConsentItemControl()
    {
        Padding = new Thickness(0, 12);
        ColumnSpacing = 12;
        ColumnDefinitions = [new(GridLength.Auto), new(GridLength.Star)];
        var logo = new Image { WidthRequest = 32, HeightRequest = 32 };
        logo.SetBinding(Image.SourceProperty, nameof(ConsentInfoModel.ImageUrl));
        var name = new Label { FontSize = 16, FontAttributes = FontAttributes.Bold, VerticalOptions = LayoutOptions.Center };
        name.SetBinding(Label.TextProperty, nameof(ConsentInfoModel.Name));
        this.Add(logo, 0);
        this.Add(name, 1);
    }
}
