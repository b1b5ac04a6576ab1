using MobileApp.Shared.Localization;

namespace MobileApp.Shared.Extensions;

public static class SemanticExtensions
{
    /// <summary>
    /// Lets a screen reader read a block as one: its description becomes the texts of its visible
    /// labels, and with slideDetail it hints that a double tap opens the detail.
    /// </summary>
    public static void AddSemanticPropertyDescription(this VisualElement element, bool slideDetail = true)
    {
        var texts = element.GetVisualTreeDescendants().OfType<Label>()
            .Where(label => label.IsVisible && !string.IsNullOrWhiteSpace(label.Text))
            .Select(label => label.Text.Trim());
        AutomationProperties.SetIsInAccessibleTree(element, true);
        SemanticProperties.SetDescription(element, string.Join(", ", texts));
        if (slideDetail)
        {
            SemanticProperties.SetHint(element, AppResources.accessibility_double_tap);
        }
    }
}
