// Stands in for the CommunityToolkit.Maui package: SemanticOrderView, which fixes the order a screen reader visits its views in.
using System.Collections.Generic;
using Microsoft.Maui.Controls;

namespace CommunityToolkit.Maui.Views
{
    /// <summary>
    /// A content view holding the reading order of its descendants; without a platform nothing
    /// reads it but the screen of the host.
    /// </summary>
    public class SemanticOrderView : ContentView
    {
        public static readonly BindableProperty ViewOrderProperty =
            BindableProperty.Create(nameof(ViewOrder), typeof(IEnumerable<View>), typeof(SemanticOrderView), new List<View>());

        public IEnumerable<View> ViewOrder
        {
            get => (IEnumerable<View>)GetValue(ViewOrderProperty);
            set => SetValue(ViewOrderProperty, value);
        }
    }
}
