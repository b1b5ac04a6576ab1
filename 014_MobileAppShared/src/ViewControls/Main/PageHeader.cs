/*
 * A bold label used as the title at the top of a tab; Title is copied into Text, and the label is
 * marked as a level-one heading for screen readers.
 */
namespace MobileApp.Shared.ViewControls.Main;

/// <summary>
/// The large title at the top of a tab.
/// </summary>
public class PageHeader : Label
{
    public static readonly BindableProperty TitleProperty =
        BindableProperty.Create(nameof(Title), typeof(string), typeof(PageHeader), propertyChanged: (b, _, n) => ((Label)b).Text = (string)n);

    public PageHeader()
    {
        FontSize = 28;
        FontAttributes = FontAttributes.Bold;
        Margin = new Thickness(16, 24, 16, 16);
        SemanticProperties.SetHeadingLevel(this, SemanticHeadingLevel.Level1);
    }

    public string Title { get => (string)GetValue(TitleProperty); set => SetValue(TitleProperty, value); }
}
