/*
 * Builds the row template for the request's list of problems and looks up the styling resources it
 * uses. Each row has a trash icon that sends its item to a remove command, a picker for choosing a
 * problem template, and an editor for a description. The row controls bind to the problem item,
 * but the remove command comes from RequestDetailsViewContext.
 */
using Acr.UserDialogs;
using MobileApp.Resources;
using MobileApp.Customize;
using MobileApp.Enums;
using MobileApp.Helpers;
using MobileApp.Models;
using MobileApp.View;
using MobileApp.ViewModel;
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Services;
using System.Dynamic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;


namespace MobileApp.View
{
    public partial class RequestDetailsView : ContentPage
    {
        private DataTemplate CreateProblemTemplate()
        {
            // The factory runs once for each created cell, so every row gets its own grid,
            // controls and bindings.
            return new DataTemplate(() =>
            {
                var grid = new Grid();
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                // The Auto column fits the 16-unit icon, and the two Star columns split the
                // remaining width equally between the picker and the editor.
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

                var removeImage = new Image
                {
                    Source = (ImageSource)FindStaticResource("TrashIcon"),
                    HeightRequest = 16,
                    WidthRequest = 16,
                    HorizontalOptions = LayoutOptions.CenterAndExpand
                };
                Grid.SetRow(removeImage, 0);
                Grid.SetColumn(removeImage, 0);
                var removeTap = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
                // The path starts at RequestDetailsViewContext because the row's own binding
                // context is the problem item, which does not hold this command.
                removeTap.SetBinding(TapGestureRecognizer.CommandProperty,
                    new Binding("BindingContext.RemoveProblemCommand", source: RequestDetailsViewContext));
                // Path "." passes the whole row item as the parameter, so the command receives the
                // problem to remove.
                removeTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
                removeImage.GestureRecognizers.Add(removeTap);
                grid.Children.Add(removeImage);

                var problemPicker = new Picker
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Style = (Style)FindStaticResource("PickerStyle"),
                    ItemDisplayBinding = new Binding("TemplateText"),
                    FontSize = 11
                };
                Grid.SetRow(problemPicker, 0);
                Grid.SetColumn(problemPicker, 1);
                problemPicker.SetBinding(Picker.ItemsSourceProperty, new Binding("ProblemTemplates"));
                // The selection is kept in sync by index into ProblemTemplates, and each entry is
                // shown by its TemplateText.
                problemPicker.SetBinding(Picker.SelectedIndexProperty, new Binding("ProblemTemplateIndex"));
                grid.Children.Add(problemPicker);

                // The cast to Color unboxes the lookup result, so PrimaryTextColor must resolve or
                // building the cell throws.
                var descriptionEditor = new CustomEditor
                {
                    FontSize = 11,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    BackgroundColor = Color.Transparent,
                    TextColor = (Color)FindStaticResource("PrimaryTextColor")
                };
                Grid.SetRow(descriptionEditor, 0);
                Grid.SetColumn(descriptionEditor, 2);
                descriptionEditor.SetBinding(Editor.TextProperty, new Binding("Description"));
                descriptionEditor.SetValue(CustomEditor.ReturnKeyTypeProperty, ReturnKeyTypes.Done);
                grid.Children.Add(descriptionEditor);

                return new ViewCell { View = grid };
            });
        }

        private object FindStaticResource(string key)
        {
            // Page resources take precedence over application resources that use the same key.
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return value;
            if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out value))
                return value;
            return null;
        }
    }
}
