/*
 * Builds the row template for a task's history list, where each item becomes a card holding the
 * entry's text with a small right-aligned creation label beneath it, coloured from resource keys.
 */
using Application.MobileApp.DTOs;
using Xamarin.Forms;

namespace MobileApp.TaskViews
{
    public partial class TaskDetailPage : ContentPage
    {
        private static DataTemplate CreateHistoryItemTemplate()
        {
            // Each factory call builds new views, and the bindings resolve against whatever
            // history item becomes that row's binding context.
            return new DataTemplate(() =>
            {
                var frame = new Frame
                {
                    Padding = new Thickness(10),
                    Margin = new Thickness(0, 5)
                };
                // A dynamic resource keeps the card in step if the resource value changes at
                // runtime.
                frame.SetDynamicResource(VisualElement.BackgroundColorProperty, "CardBackgroundColor");

                var stack = new StackLayout
                {
                    Padding = new Thickness(0)
                };

                var contentLabel = new Label();
                contentLabel.SetBinding(Label.TextProperty, nameof(TaskHistoryDTO.Content));
                stack.Children.Add(contentLabel);

                // EndAndExpand pushes the label to the row's right edge.
                var createdLabel = new Label
                {
                    FontSize = Device.GetNamedSize(NamedSize.Micro, typeof(Label)),
                    HorizontalOptions = LayoutOptions.EndAndExpand
                };
                createdLabel.SetBinding(Label.TextProperty, nameof(TaskHistoryDTO.CreatedText));
                createdLabel.SetDynamicResource(Label.TextColorProperty, "SecondaryTextColor");
                stack.Children.Add(createdLabel);

                frame.Content = stack;
                return frame;
            });
        }
    }
}
