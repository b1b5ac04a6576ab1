/*
 * Builds the settings bottom sheet's view tree in code. It holds three titled groups of two
 * radio-style option rows, a bound info message, and apply and close buttons, all inside a scroll
 * view with a 16-unit side margin. Each option's text, command and selected state is bound by path
 * name, so the layout only works once the binding context exposes those properties. Localized text
 * comes from Translate. Fonts, colors, styles and the converter come from LookupResource, which
 * throws on a missing key, so a missing resource fails while the tree is being built.
 */
using LocalizationResourceManager.Maui;
using Microsoft.Maui.Controls.Shapes;
using Microsoft.Maui.Controls.Xaml;
using MobileApp.Shared.ViewControls.BottomSheet;
using MobileApp.Shared.ViewControls.Common;

namespace MobileApp.Shared.ViewControls.Investments.BottomSheet;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class InvestmentVisualizationSettingsControl : BottomSheetContentControl
{
    private void InitializeComponent()
    {
        var content = new StackLayout
        {
            Orientation = StackOrientation.Vertical,
            Spacing = 12
        };

        var walletTitle = CreateTitleLabel("investment_visualization_wallet");
        walletTitle.SetBinding(VisualElement.IsVisibleProperty, "CanChangeWalletVisualization");
        content.Children.Add(walletTitle);

        var walletOptions = CreateOptionsBorder(
            CreateOptionRow("investment_visualization_wallet_by_account", "SelectListByAccountCommand", "ListByAccount"),
            CreateOptionRow("investment_visualization_wallet_by_position", "SelectListByPositionCommand", "ListByPosition"));
        walletOptions.SetBinding(VisualElement.IsVisibleProperty, "CanChangeWalletVisualization");
        content.Children.Add(walletOptions);

        content.Children.Add(CreateTitleLabel("investment_time_limit"));
        content.Children.Add(CreateOptionsBorder(
            CreateOptionRow("investment_time_limit_from_start_of_year", "SelectIncludeCurrentYearCommand", "IncludeCurrentYear"),
            CreateOptionRow("investment_time_limit_full_history", "SelectIncludeFullHistoryCommand", "IncludeFullHistory")));

        content.Children.Add(CreateTitleLabel("investment_visualization_return"));
        content.Children.Add(CreateOptionsBorder(
            CreateOptionRow("investment_visualization_return_as_amount", "SelectShowAsAmountCommand", "ShowAsAmount"),
            CreateOptionRow("investment_visualization_return_as_percentage", "SelectShowAsPercentageCommand", "ShowAsPercentage")));

        var message = new BindableMessageControl();
        message.SetBinding(BindableMessageControl.MessageProperty, "InfoMessage");
        content.Children.Add(message);

        var applyButton = new BackgroundImageButton
        {
            HorizontalOptions = LayoutOptions.FillAndExpand
        };
        applyButton.SetBinding(BackgroundImageButton.TextProperty, Translate("general_apply"));
        applyButton.SetBinding(BackgroundImageButton.IsLoadingProperty, "IsSaving");
        applyButton.SetBinding(BackgroundImageButton.CommandProperty, "ApplyCommand");
        content.Children.Add(applyButton);

        var closeButton = new Button();
        closeButton.SetValue(VisualElement.StyleProperty, LookupResource("SecondaryButtonStyle"));
        closeButton.SetBinding(Button.TextProperty, Translate("general_close"));
        closeButton.SetBinding(Button.CommandProperty, "CloseCommand");
        closeButton.HorizontalOptions = LayoutOptions.Fill;
        content.Children.Add(closeButton);

        var scrollView = new ScrollView
        {
            Margin = new Thickness(16, 0),
            Content = content
        };

        SetValue(ContentView.ContentProperty, scrollView);
    }

    private Label CreateTitleLabel(string textKey)
    {
        var label = new Label();
        label.SetBinding(Label.TextProperty, Translate(textKey));
        label.SetValue(Label.FontFamilyProperty, LookupResource("Mulish-700"));
        label.FontSize = 18;
        label.SetValue(Label.TextColorProperty, LookupResource("Neutral-900"));
        return label;
    }

    /// <summary>
    /// Stacks the two rows vertically with a Neutral-200 rule between them, then frames them in a
    /// 1-unit stroke with 8-unit rounded corners.
    /// </summary>
    private Border CreateOptionsBorder(View firstOption, View secondOption)
    {
        var options = new StackLayout
        {
            Orientation = StackOrientation.Vertical,
            HorizontalOptions = LayoutOptions.FillAndExpand
        };
        options.Children.Add(firstOption);

        var rule = new RuleControl();
        rule.SetValue(BoxView.ColorProperty, LookupResource("Neutral-200"));
        options.Children.Add(rule);

        options.Children.Add(secondOption);

        var border = new Border();
        border.SetValue(Border.StrokeProperty, LookupResource("Neutral-200"));
        border.StrokeShape = new RoundRectangle { CornerRadius = new CornerRadius(8) };
        border.StrokeThickness = 1;
        border.HorizontalOptions = LayoutOptions.FillAndExpand;
        border.Content = options;
        return border;
    }

    /// <summary>
    /// Tapping anywhere on the row runs the command at commandPath. The boolean at selectedPath
    /// drives both icons, one directly and one through BoolInvertConverter, so exactly one icon
    /// shows: true shows the selected icon and false shows the unselected one.
    /// </summary>
    private StackLayout CreateOptionRow(string textKey, string commandPath, string selectedPath)
    {
        var row = new StackLayout
        {
            Orientation = StackOrientation.Horizontal,
            HorizontalOptions = LayoutOptions.FillAndExpand,
            Spacing = 12,
            Padding = new Thickness(12)
        };

        var tap = new TapGestureRecognizer();
        tap.SetBinding(TapGestureRecognizer.CommandProperty, commandPath);
        row.GestureRecognizers.Add(tap);

        var label = new Label();
        label.SetBinding(Label.TextProperty, Translate(textKey));
        label.SetValue(Label.FontFamilyProperty, LookupResource("Mulish-700"));
        label.FontSize = 15;
        label.SetValue(Label.TextColorProperty, LookupResource("Neutral-900"));
        label.HorizontalOptions = LayoutOptions.StartAndExpand;
        label.VerticalOptions = LayoutOptions.Center;
        row.Children.Add(label);

        row.Children.Add(CreateRadioImage("icon_radio_button_selected", new Binding(selectedPath)));
        row.Children.Add(CreateRadioImage("icon_radio_button_unselected",
            new Binding(selectedPath, converter: (IValueConverter)LookupResource("BoolInvertConverter"))));

        return row;
    }

    /// <summary>
    /// The caller passes the visibility binding, which decides whether this image follows the
    /// selected state or its inverse.
    /// </summary>
    private TintedImage CreateRadioImage(string source, BindingBase visibility)
    {
        var image = new TintedImage();
        image.SetBinding(VisualElement.IsVisibleProperty, visibility);
        image.Source = ImageSource.FromFile(source);
        image.SetValue(TintedImage.TintColorProperty, LookupResource("Primary-600"));
        image.HorizontalOptions = LayoutOptions.End;
        image.VerticalOptions = LayoutOptions.Center;
        return image;
    }

    /// <summary>
    /// Turns a localization key into a binding by calling TranslateExtension's ProvideValue
    /// directly, with a null service provider since no XAML parser is involved.
    /// </summary>
    private static BindingBase Translate(string key)
    {
        var extension = new TranslateExtension { Text = key };
        return ((IMarkupExtension<BindingBase>)extension).ProvideValue(null);
    }

    /// <summary>
    /// Control-level resources are searched before application-level ones, so a key defined in both
    /// places resolves to the control's value.
    /// </summary>
    private object LookupResource(string key)
    {
        if (Resources != null && Resources.TryGetValue(key, out var value))
        {
            return value;
        }

        if (Application.Current?.Resources != null && Application.Current.Resources.TryGetValue(key, out value))
        {
            return value;
        }

        throw new InvalidOperationException($"StaticResource not found for key {key}");
    }
}
