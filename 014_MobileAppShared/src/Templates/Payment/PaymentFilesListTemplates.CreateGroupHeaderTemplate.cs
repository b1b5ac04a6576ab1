/*
 * Builds the group-header template for a payment files list as a styled content view holding a
 * label bound to the header text, resolving style, font and color by resource key at creation
 * time.
 */
using System.Collections.Generic;
using Microsoft.Maui.Controls;
using MobileApp.Shared.Models.Payment;

namespace MobileApp.Shared.Templates.Payment {
    public partial class PaymentFilesListTemplates : ResourceDictionary {

        DataTemplate CreateGroupHeaderTemplate() {
            // The factory runs each time a header view is created, so the resource lookups below
            // repeat per header rather than once.
            return new DataTemplate(() => {
                var headerLabel = new Label();
                var container = new ContentView();
                container.SetValue(VisualElement.StyleProperty, FindGroupHeaderResource("CollectionItem"));
                headerLabel.SetBinding(Label.TextProperty, static (PaymentFileGroupHeader header) => header.Text);
                headerLabel.SetValue(Label.FontSizeProperty, 15d);
                headerLabel.SetValue(Label.FontFamilyProperty, FindGroupHeaderResource("Mulish-700"));
                headerLabel.SetValue(Label.TextColorProperty, FindGroupHeaderResource("Neutral-900"));
                container.SetValue(ContentView.ContentProperty, headerLabel);
                return container;
            });
        }

        /// <summary>
        /// Checks this dictionary before the application's resources, and throws for a missing key.
        /// </summary>
        object FindGroupHeaderResource(string key) {
            if (TryGetValue(key, out var value)) {
                return value;
            }
            if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out value)) {
                return value;
            }
            throw new KeyNotFoundException($"StaticResource not found for key {key}");
        }
    }
}
