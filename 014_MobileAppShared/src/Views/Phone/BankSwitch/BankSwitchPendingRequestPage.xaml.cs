/*
 * Builds the pending bank-switch request page in code: a status message, a failure box shown only
 * when FailedMessageStart has a value, and detail sections for the Selvezo account, the other
 * bank's account and the switch data. Values bind by path to the page's binding context, with text
 * from translation bindings and colours and fonts from application resources.
 */
using LocalizationResourceManager.Maui;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Shapes;
using Microsoft.Maui.Controls.Xaml;
using Microsoft.Maui.Graphics;
using MobileApp.Shared.ViewControls.BankAccount.ListItems;
using MobileApp.Shared.ViewControls.Common;
using MobileApp.Shared.ViewModels.BankSwitch;

namespace MobileApp.Shared.Views.Phone.BankSwitch;

public partial class BankSwitchPendingRequestPage : BaseContentPage
{
    private void InitializeComponent()
    {
        SetDynamicResource(BaseContentPage.StatusBarColorProperty, "Primary-600");
        SetValue(BaseContentPage.IsDarkStatusBarProperty, true);
        SetDynamicResource(Shell.BackgroundColorProperty, "Primary-600");
        SetValue(Shell.ForegroundColorProperty, GetResource("White"));
        SetValue(Shell.TitleColorProperty, GetResource("White"));
        SetBinding(Page.TitleProperty, Translate("bank_switch"));

        var layoutGrid = new Grid
        {
            RowSpacing = 0,
            Margin = new Thickness(16, 0),
            HorizontalOptions = LayoutOptions.FillAndExpand,
            RowDefinitions =
            {
                new RowDefinition(GridLength.Auto),
                new RowDefinition(GridLength.Auto),
                new RowDefinition(GridLength.Star)
            }
        };

        var statusMessage = new BindableMessageControl { Margin = new Thickness(0, 16) };
        Grid.SetRow(statusMessage, 0);
        statusMessage.SetBinding(BindableMessageControl.MessageProperty, nameof(BankSwitchPendingRequestViewModel.StatusMessage));
        layoutGrid.Children.Add(statusMessage);

        var failedBorder = new Border
        {
            StrokeShape = new RoundRectangle { CornerRadius = new CornerRadius(8) },
            Margin = new Thickness(0, 16)
        };
        Grid.SetRow(failedBorder, 1);
        failedBorder.SetValue(VisualElement.BackgroundColorProperty, GetResource("Error-100"));
        failedBorder.SetBinding(
            VisualElement.IsVisibleProperty,
            new Binding(nameof(BankSwitchPendingRequestViewModel.FailedMessageStart), converter: (IValueConverter)GetResource("HasValueConverter")));

        var failedContent = new Grid
        {
            ColumnSpacing = 12,
            RowSpacing = 0,
            Padding = new Thickness(12),
            RowDefinitions =
            {
                new RowDefinition(GridLength.Auto),
                new RowDefinition(GridLength.Auto)
            },
            ColumnDefinitions =
            {
                new ColumnDefinition(GridLength.Auto),
                new ColumnDefinition(GridLength.Star)
            }
        };

        var warningIcon = new TintedImage
        {
            Source = ImageSource.FromFile("icon_warning"),
            VerticalOptions = LayoutOptions.Start
        };
        Grid.SetRow(warningIcon, 0);
        Grid.SetColumn(warningIcon, 0);
        Grid.SetRowSpan(warningIcon, 2);
        warningIcon.SetValue(TintedImage.TintColorProperty, GetResource("Error-600"));
        failedContent.Children.Add(warningIcon);

        var failedHeader = new Label { FontSize = 15 };
        Grid.SetRow(failedHeader, 0);
        Grid.SetColumn(failedHeader, 1);
        failedHeader.SetBinding(Label.TextProperty, Translate("bank_switch_status_failed_header"));
        failedHeader.SetValue(Label.TextColorProperty, GetResource("Neutral-900"));
        failedHeader.SetValue(Label.FontFamilyProperty, GetResource("Mulish-700"));
        failedContent.Children.Add(failedHeader);

        var officeSpan = new Span { FontSize = 14 };
        officeSpan.SetBinding(Span.TextProperty, nameof(BankSwitchPendingRequestViewModel.FailedMessageOffice));
        officeSpan.SetValue(Span.FontFamilyProperty, GetResource("Mulish-600"));
        officeSpan.SetDynamicResource(Span.TextColorProperty, "Primary-600");
        var officeTap = new TapGestureRecognizer();
        officeTap.SetBinding(TapGestureRecognizer.CommandProperty, nameof(BankSwitchPendingRequestViewModel.ViewOfficesCommand));
        officeSpan.GestureRecognizers.Add(officeTap);

        var failedMessage = new Label
        {
            FormattedText = new FormattedString
            {
                Spans =
                {
                    CreateMessageSpan(nameof(BankSwitchPendingRequestViewModel.FailedMessageStart)),
                    officeSpan,
                    CreateMessageSpan(nameof(BankSwitchPendingRequestViewModel.FailedMessageEnd))
                }
            }
        };
        Grid.SetRow(failedMessage, 1);
        Grid.SetColumn(failedMessage, 1);
        failedContent.Children.Add(failedMessage);

        failedBorder.Content = failedContent;
        layoutGrid.Children.Add(failedBorder);

        var detailsLayout = new VerticalStackLayout { HorizontalOptions = LayoutOptions.FillAndExpand };
        Grid.SetRow(detailsLayout, 2);

        detailsLayout.Children.Add(CreateSectionHeader("bank_switch_selvezo_account", new Thickness(0, 12)));

        var accountItem = new AccountListItemControl();
        accountItem.SetBinding(AccountListItemControl.BankAccountProperty, "BankSwitch.SelvezoBankAccount");
        accountItem.SetValue(AccountListItemControl.ShowBalanceProperty, false);
        accountItem.SetValue(Microsoft.Maui.Controls.Layout.PaddingProperty, new Thickness(12));

        var accountBorder = new Border
        {
            StrokeThickness = 1,
            StrokeShape = new RoundRectangle { CornerRadius = new CornerRadius(8) },
            Content = accountItem
        };
        accountBorder.SetValue(Border.StrokeProperty, GetResource("Neutral-200"));
        detailsLayout.Children.Add(accountBorder);

        detailsLayout.Children.Add(CreateSectionHeader("bank_switch_old_account", new Thickness(0, 24, 0, 12)));

        var accountHolderRow = CreateDetailRow(
            "bank_switch_overview_account_holder",
            nameof(BankSwitchPendingRequestViewModel.OtherBankAccountNameHolder),
            new Thickness(1));
        accountHolderRow.SetValue(ExtendedContentView.CornerRadiusProperty, new CornerRadius(8, 8, 0, 0));
        detailsLayout.Children.Add(accountHolderRow);

        var accountNumberRow = CreateDetailRow(
            "bank_switch_overview_account_number",
            nameof(BankSwitchPendingRequestViewModel.OtherBankAccountNumber),
            new Thickness(1, 0, 1, 1));
        accountNumberRow.SetValue(ExtendedContentView.CornerRadiusProperty, new CornerRadius(0, 0, 8, 8));
        detailsLayout.Children.Add(accountNumberRow);

        detailsLayout.Children.Add(CreateSectionHeader("bank_switch_data", new Thickness(0, 24, 0, 12)));

        var switchDateRow = CreateDetailRow(
            "bank_switch_overview_switch_date",
            nameof(BankSwitchPendingRequestViewModel.SwitchDate),
            new Thickness(1));
        switchDateRow.SetValue(ExtendedContentView.CornerRadiusProperty, new CornerRadius(8));
        switchDateRow.Margin = new Thickness(0, 0, 0, 16);
        switchDateRow.Triggers.Add(new DataTrigger(typeof(ExtendedContentView))
        {
            Binding = new Binding(nameof(BankSwitchPendingRequestViewModel.ShowExtendedData)),
            Value = "True",
            Setters =
            {
                new Setter { Property = ExtendedContentView.CornerRadiusProperty, Value = new CornerRadius(8, 8, 0, 0) },
                new Setter { Property = View.MarginProperty, Value = new Thickness(0) }
            }
        });
        detailsLayout.Children.Add(switchDateRow);

        var paymentOrdersRow = CreateDetailRow(
            "bank_switch_overview_payment_orders",
            nameof(BankSwitchPendingRequestViewModel.TakeOverPaymentOrders),
            new Thickness(1, 0, 1, 1));
        paymentOrdersRow.SetBinding(VisualElement.IsVisibleProperty, nameof(BankSwitchPendingRequestViewModel.ShowExtendedData));
        detailsLayout.Children.Add(paymentOrdersRow);

        var closeAccountRow = CreateDetailRow(
            "bank_switch_overview_close_account",
            nameof(BankSwitchPendingRequestViewModel.CloseOtherAccount),
            new Thickness(1, 0, 1, 1));
        closeAccountRow.SetBinding(VisualElement.IsVisibleProperty, nameof(BankSwitchPendingRequestViewModel.ShowExtendedData));
        detailsLayout.Children.Add(closeAccountRow);

        var informRow = CreateDetailRow(
            "bank_switch_overview_inform",
            nameof(BankSwitchPendingRequestViewModel.Inform),
            new Thickness(1, 0, 1, 1),
            LineBreakMode.WordWrap);
        informRow.SetBinding(VisualElement.IsVisibleProperty, nameof(BankSwitchPendingRequestViewModel.ShowExtendedData));
        informRow.SetValue(ExtendedContentView.CornerRadiusProperty, new CornerRadius(0, 0, 8, 8));
        informRow.Margin = new Thickness(0, 0, 0, 16);
        detailsLayout.Children.Add(informRow);

        layoutGrid.Children.Add(detailsLayout);

        var obfuscationOverlay = new Border
        {
            HorizontalOptions = LayoutOptions.FillAndExpand,
            VerticalOptions = LayoutOptions.FillAndExpand,
            BackgroundColor = new Color(1f, 1f, 1f, 0.6666667f)
        };
        Grid.SetRow(obfuscationOverlay, 2);
        obfuscationOverlay.SetBinding(VisualElement.IsVisibleProperty, nameof(BankSwitchPendingRequestViewModel.ObfuscateData));
        layoutGrid.Children.Add(obfuscationOverlay);

        Content = new ScrollView { Content = layoutGrid };
    }

    private static Label CreateSectionHeader(string textKey, Thickness margin)
    {
        var header = new Label { FontSize = 18, Margin = margin };
        header.SetBinding(Label.TextProperty, Translate(textKey));
        header.SetValue(Label.FontFamilyProperty, GetResource("Mulish-700"));
        header.SetValue(Label.TextColorProperty, GetResource("Neutral-900"));
        return header;
    }

    private static Span CreateMessageSpan(string path)
    {
        var span = new Span { FontSize = 14 };
        span.SetBinding(Span.TextProperty, path);
        span.SetValue(Span.FontFamilyProperty, GetResource("Mulish-600"));
        span.SetValue(Span.TextColorProperty, GetResource("Neutral-600"));
        return span;
    }

    /// <summary>
    /// Only a section's first row gets a top border; the rows after it use Thickness(1,0,1,1), so
    /// neighbouring rows share a single 1-unit divider.
    /// </summary>
    private static ExtendedContentView CreateDetailRow(string labelKey, string valuePath, Thickness borderThickness, LineBreakMode? lineBreakMode = null)
    {
        var valueControl = new LabelValueControl { HorizontalOptions = LayoutOptions.FillAndExpand };
        // Null keeps the control's default; only the inform row passes WordWrap.
        if (lineBreakMode.HasValue)
        {
            valueControl.SetValue(LabelValueControl.LineBreakModeProperty, lineBreakMode.Value);
        }
        valueControl.SetBinding(LabelValueControl.LabelTextProperty, Translate(labelKey));
        valueControl.SetBinding(LabelValueControl.ValueTextProperty, valuePath);
        valueControl.SetValue(LabelValueControl.BackgroundColorProperty, GetResource("White"));

        var row = new ExtendedContentView { Content = valueControl };
        row.SetValue(ExtendedContentView.BorderColorProperty, GetResource("Neutral-200"));
        row.SetValue(ExtendedContentView.BorderThicknessProperty, borderThickness);
        row.SetValue(ExtendedContentView.ContentBackgroundColorProperty, GetResource("White"));
        return row;
    }

    private static BindingBase Translate(string key) =>
        new TranslateExtension { Text = key }.ProvideValue(null);

    /// <summary>
    /// The value is read once, so unlike SetDynamicResource it won't follow later resource changes;
    /// a missing key throws.
    /// </summary>
    private static object GetResource(string key) => Application.Current!.Resources[key];
}
