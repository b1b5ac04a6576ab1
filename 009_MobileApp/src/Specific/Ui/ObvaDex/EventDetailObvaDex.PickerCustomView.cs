using MobileApp.Ui.Container;
using MobileApp.Logic.Service;
using MobileApp.Ui.Helper;
using MobileApp.Ui.Extension;
using Xamarin.Forms;

namespace MobileApp.Specific.Ui.ObvaDex
{
    public partial class EventDetailObvaDex : ContentPageExtended, IApiCallerDone
    {
#if false // EventKind stands in EventDetailObvaDex.WorkTimeAndAbsence.cs with 0/1, the server's numbering (ListCellKind Time = 0, Absence = 1); this copy numbers 1/2
        /// <summary>
        /// The explicit values start at 1, so a default of 0 matches neither kind.
        /// </summary>
        enum EventKind
        {
            WorkTime = 1,
            Absence = 2
        }
#endif

        private partial class PickerCustomView : ContentView
        {
            public PickerCustomView(PickerItem pickerItem)
            {
                this.pickerItem = pickerItem;
                BindingContext = this.pickerItem;
                // The width is fixed from the device width rather than the row, so for example a
                // 400-unit-wide device gives 355; the text is cut with an ellipsis beyond that.
                Label itemLabel = new Label
                {
                    HorizontalOptions = LayoutOptions.Start,
                    BackgroundColor = Color.Yellow,
                    VerticalOptions = LayoutOptions.Fill,
                    LineBreakMode = LineBreakMode.TailTruncation,
                    WidthRequest = UiHelper.DeviceWidth * 0.9 - 5
                };
                // Each binding takes its path from the PickerItem set as BindingContext above, so
                // these values follow that item rather than the initial settings in the
                // initializer.
                itemLabel.SetBinding(Label.TextProperty, nameof(PickerItem.ItemText));
                itemLabel.SetBinding(Label.FontSizeProperty, nameof(PickerItem.TextSize));
                itemLabel.SetBinding(Label.TextColorProperty, nameof(PickerItem.TextColor));
                // This binding replaces the yellow background given in the initializer once the
                // binding context supplies TextBackgroundColor.
                itemLabel.SetBinding(BackgroundColorProperty, nameof(PickerItem.TextBackgroundColor));
                itemLabel.SetBinding(Label.FontAttributesProperty, nameof(PickerItem.TextFontAttributes));
                // The grid clips its children, so a label wider than the row cannot draw past the
                // 5-unit side margins.
                Grid content = new Grid
                {
                    Margin = new Thickness(5, 0, 5, 0),
                    IsClippedToBounds = true,
                    ColumnDefinitions = new ColumnDefinitionCollection
                    {
                        new ColumnDefinition
                        {
                            Width = new GridLength(1, GridUnitType.Star)
                        }
                    },
                    RowDefinitions = new RowDefinitionCollection
                    {
                        new RowDefinition
                        {
                            Height = new GridLength(1, GridUnitType.Star)
                        }
                    },
                    Children =
                    {
                        {
                            new StackLayout
                            {
                                BackgroundColor = Color.Pink,
                                Orientation = StackOrientation.Horizontal,
                                Spacing = 0,
                                Margin = 0,
                                Padding = 0,
                                Children =
                                {
                                    new Label
                                    {
                                        // This label has zero width request and no text, so it
                                        // adds no visible width before the item label.
                                        HorizontalOptions = LayoutOptions.Start,
                                        VerticalOptions = LayoutOptions.Fill,
                                        WidthRequest = 0
                                    },
                                    itemLabel
                                }
                            }, 0, 0
                        }
                    }
                };
                Content = content;
            }
        }
    }
}
