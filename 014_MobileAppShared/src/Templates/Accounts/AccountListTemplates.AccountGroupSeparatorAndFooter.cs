/*
 * Builds the separator between account groups and the footer after a group, each a vertical stack
 * of colored rules. Both call CreateRule, which resolves each color key through FindResource: this
 * dictionary first, then the application's resources. Zero spacing keeps the rules flush.
 */
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using MobileApp.Shared.ViewControls.Common;

namespace MobileApp.Shared.Templates.Accounts
{
    public partial class AccountListTemplates : ResourceDictionary
    {
        private object LoadAccountGroupSeparator()
        {
            var stackLayout = new StackLayout();
            stackLayout.SetValue(StackLayout.OrientationProperty, StackOrientation.Vertical);
            stackLayout.SetValue(VisualElement.BackgroundColorProperty, FindResource("White"));
            // Only the top gets padding, so 16 units of white background show above the first
            // rule.
            stackLayout.SetValue(Layout.PaddingProperty, new Thickness(0, 16, 0, 0));
            stackLayout.SetValue(StackBase.SpacingProperty, 0d);
            stackLayout.Children.Add(CreateRule("Neutral-200"));
            // This 16-high grey band sits between two default-height Neutral-200 lines.
            stackLayout.Children.Add(CreateRule("Grey", 16d));
            stackLayout.Children.Add(CreateRule("Neutral-200"));
            return stackLayout;
        }

        private object LoadAccountGroupFooter()
        {
            var stackLayout = new StackLayout();
            stackLayout.SetValue(StackLayout.OrientationProperty, StackOrientation.Vertical);
            stackLayout.SetValue(StackBase.SpacingProperty, 0d);
            stackLayout.Children.Add(CreateRule("White", 16d));
            stackLayout.Children.Add(CreateRule("Neutral-200"));
            stackLayout.Children.Add(CreateRule("Grey", 16d));
            return stackLayout;
        }

        private RuleControl CreateRule(string colorKey, double? heightRequest = null)
        {
            var rule = new RuleControl();
            rule.SetValue(BoxView.ColorProperty, FindResource(colorKey));
            // Without a height, the RuleControl keeps its own default height.
            if (heightRequest.HasValue)
            {
                rule.SetValue(VisualElement.HeightRequestProperty, heightRequest.Value);
            }
            return rule;
        }

        private object FindResource(string key)
        {
            if (TryGetValue(key, out var value))
            {
                return value;
            }
            // This lookup is skipped when Application.Current is null. A key found in neither
            // place yields null, which CreateRule still sets as the color.
            if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out value))
            {
                return value;
            }
            return null;
        }
    }
}
