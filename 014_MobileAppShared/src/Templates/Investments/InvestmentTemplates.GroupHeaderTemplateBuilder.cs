/*
 * Builds an investment group header in code: a label whose text binds to the group header's Text,
 * placed inside an ExtendedContentView. The container's style and the label's font and colour are
 * looked up by key through FindResource.
 */
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using MobileApp.Shared.Models.Investments;
using MobileApp.Shared.ViewControls.Common;

namespace MobileApp.Shared.Templates.Investments
{
	/// <summary>
	/// Collection of control templates for the investment groups
	/// </summary>
	public partial class InvestmentTemplates : ResourceDictionary
	{
		private sealed partial class GroupHeaderTemplateBuilder
		{
			internal object LoadDataTemplate()
			{
				var headerLabel = new Label();
				var container = new ExtendedContentView();

				container.SetValue(VisualElement.StyleProperty, FindResource("CollectionItem"));

				// The path is relative, so Text is resolved on whatever binding context the
				// created view receives.
				headerLabel.SetBinding(Label.TextProperty, new Binding(nameof(InvestmentGroupHeader.Text)));
				headerLabel.SetValue(Label.FontFamilyProperty, FindResource("Mulish-700"));
				headerLabel.FontSize = 18d;
				headerLabel.SetValue(Label.TextColorProperty, FindResource("Neutral-900"));
				headerLabel.Margin = new Thickness(16d, 16d, 16d, 12d);

				container.Content = headerLabel;
				return container;
			}

			/// <summary>
			/// Checks root before the application's resources, so a key present in both resolves to
			/// root's value. A key found in neither returns null.
			/// </summary>
			private object FindResource(string key)
			{
				if (root != null && root.TryGetValue(key, out var value))
				{
					return value;
				}

				if (Application.Current?.Resources != null && Application.Current.Resources.TryGetValue(key, out value))
				{
					return value;
				}

				return null;
			}
		}
	}
}
