/*
 * Builds the direct debit detail page entirely in code: a scrollable column of bordered
 * label/value cards bound to DirectDebitManager.SelectedDirectDebit, a divider, and a confirm
 * button bound to StartSignCommand and IsLoading. Each card is a CreateLabelValue control wrapped
 * by CreateCard. Label text comes from Translate bindings. Converters and colors come from
 * GetResource, which searches page resources before application resources.
 */
#nullable disable
using CommunityToolkit.Maui.Converters;
using LocalizationResourceManager.Maui;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;
using MobileApp.Shared.ViewControls.Common;
using MobileApp.Shared.ViewControls.DirectDebit;
using MobileApp.Shared.ViewModels.Accounts.Details.Actions.DirectDebit;
using ZalriFen.Frontend.Shared.Modules.DirectDebits.Enums;

namespace MobileApp.Shared.Views.Phone.Accounts.Details.Actions.DirectDebit;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class AccountDetailActionDirectDebitDetailPage : BaseContentPage
{
    /// <summary>
    /// Builds the page in code: the converter must be added to Resources before the refusal card
    /// reads it through GetResource, or that binding gets a null converter. The refusal and
    /// end-date cards share row 7 and rely on their visibility bindings to show at most one.
    /// </summary>
    private void InitializeComponent()
    {
        Shell.SetTabBarIsVisible(this, false);
        SetDynamicResource(BaseContentPage.StatusBarColorProperty, "Primary-600");
        SetValue(BaseContentPage.IsDarkStatusBarProperty, true);
        SetBinding(Page.TitleProperty, Translate("account_detail_action_direct_debit_summary_page_title"));

        var isDirectDebitRefused = new EnumToBoolConverter();
        isDirectDebitRefused.TrueValues.Add(DirectDebitRefusalStatus.RefuseNextOnly);
        isDirectDebitRefused.TrueValues.Add(DirectDebitRefusalStatus.RefuseAll);
        Resources.Add("IsDirectDebitRefused", isDirectDebitRefused);

        var rootGrid = new Grid { RowSpacing = 0 };
        rootGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
        rootGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
        rootGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

        var scrollView = new ScrollView();
        Grid.SetRow(scrollView, 0);

        var contentGrid = new Grid
        {
            RowSpacing = 0,
            Padding = new Thickness(16, 24)
        };
        for (var i = 0; i < 12; i++)
        {
            contentGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
        }

        var messageControl = new MessageControl { Margin = new Thickness(0, 0, 0, 24) };
        Grid.SetRow(messageControl, 0);
        contentGrid.Children.Add(messageControl);

        var cancelIconControl = new DirectDebitCancelIconControl();
        Grid.SetRow(cancelIconControl, 1);
        contentGrid.Children.Add(cancelIconControl);

        var typeCard = CreateCard(3, new Thickness(1), CreateLabelValue(
            "account_detail_action_direct_debit_details_type",
            Translate("account_detail_action_direct_debit_details_direct_debit")));
        typeCard.SetValue(ExtendedContentView.CornerRadiusProperty, new CornerRadius(8, 8, 0, 0));
        contentGrid.Children.Add(typeCard);

        contentGrid.Children.Add(CreateCard(5, new Thickness(1, 0, 1, 1), CreateLabelValue(
            "account_detail_action_direct_debit_details_to",
            new Binding("DirectDebitManager.SelectedDirectDebit.Creditor.Name"))));

        contentGrid.Children.Add(CreateCard(6, new Thickness(1, 0, 1, 1), CreateLabelValue(
            "account_detail_action_direct_debit_details_creation_date",
            new Binding("DirectDebitManager.SelectedDirectDebit.CreationDate",
                converter: (IValueConverter)GetResource("DateTimeToStringConverter")))));

        var refusalCard = CreateCard(7, new Thickness(1, 0, 1, 1), CreateLabelValue(
            "account_detail_action_direct_debit_details_refuse_since",
            new Binding("DirectDebitManager.SelectedDirectDebit.LastRefusalUpdateDate",
                converter: (IValueConverter)GetResource("DateTimeToStringConverter"))));
        refusalCard.SetBinding(VisualElement.IsVisibleProperty, new MultiBinding
        {
            Converter = (IMultiValueConverter)GetResource("AllTrueConverter"),
            Bindings =
            {
                new Binding("DirectDebitManager.SelectedDirectDebit.RefusalStatus",
                    converter: (IValueConverter)GetResource("IsDirectDebitRefused")),
                new Binding("DirectDebitManager.SelectedDirectDebit.LastRefusalUpdateDate",
                    converter: (IValueConverter)GetResource("DateIsMinDateOrBaseDateToBoolConverter"),
                    converterParameter: "invert")
            }
        });
        contentGrid.Children.Add(refusalCard);

        var endDateCard = CreateCard(7, new Thickness(1, 0, 1, 1), CreateLabelValue(
            "account_detail_action_direct_debit_details_end_date",
            new Binding("DirectDebitManager.SelectedDirectDebit.LastStatusUpdateDate",
                converter: (IValueConverter)GetResource("DateTimeToStringConverter"))));
        endDateCard.SetBinding(VisualElement.IsVisibleProperty, new MultiBinding
        {
            Converter = (IMultiValueConverter)GetResource("AllTrueConverter"),
            Bindings =
            {
                new Binding("DirectDebitManager.SelectedDirectDebit.Status",
                    converter: (IValueConverter)GetResource("EnumToBoolConverter"),
                    converterParameter: DirectDebitStatus.Ended),
                new Binding("DirectDebitManager.SelectedDirectDebit.LastStatusUpdateDate",
                    converter: (IValueConverter)GetResource("DateIsMinDateOrBaseDateToBoolConverter"),
                    converterParameter: "invert")
            }
        });
        contentGrid.Children.Add(endDateCard);

        var numberLabelValue = CreateLabelValue(
            "account_detail_action_direct_debit_details_direct_debit_number",
            new Binding("DirectDebitManager.SelectedDirectDebit.Number"));
        numberLabelValue.SetValue(LabelValueControl.LineBreakModeProperty, LineBreakMode.NoWrap);
        contentGrid.Children.Add(CreateCard(8, new Thickness(1, 0, 1, 1), numberLabelValue));

        var creditorIdLabelValue = CreateLabelValue(
            "account_detail_action_direct_debit_details_id",
            new Binding("DirectDebitManager.SelectedDirectDebit.Creditor.Number"));
        creditorIdLabelValue.SetValue(LabelValueControl.LineBreakModeProperty, LineBreakMode.NoWrap);
        contentGrid.Children.Add(CreateCard(9, new Thickness(1, 0, 1, 1), creditorIdLabelValue));

        var directDebitTypeCard = CreateCard(10, new Thickness(1, 0, 1, 1), CreateLabelValue(
            "account_detail_action_direct_debit_details_direct_debit_type",
            new Binding("DirectDebitManager.DirectDebitTypeDescription")));
        directDebitTypeCard.SetValue(ExtendedContentView.CornerRadiusProperty, new CornerRadius(0, 0, 8, 8));
        contentGrid.Children.Add(directDebitTypeCard);

        scrollView.Content = contentGrid;
        rootGrid.Children.Add(scrollView);

        var rule = new RuleControl();
        Grid.SetRow(rule, 1);
        rule.SetValue(BoxView.ColorProperty, GetResource("Neutral-200"));
        rootGrid.Children.Add(rule);

        var confirmButton = new BackgroundImageButton();
        Grid.SetRow(confirmButton, 2);
        confirmButton.SetBinding(BackgroundImageButton.TextProperty, Translate("account_detail_action_direct_debit_details_confirm_refuse"));
        confirmButton.SetValue(View.HorizontalOptionsProperty, LayoutOptions.FillAndExpand);
        confirmButton.SetValue(View.MarginProperty, new Thickness(16, 8));
        confirmButton.SetBinding(BackgroundImageButton.IsLoadingProperty, new Binding("IsLoading"));
        confirmButton.SetBinding(BackgroundImageButton.CommandProperty, new Binding("StartSignCommand"));
        rootGrid.Children.Add(confirmButton);

        Content = rootGrid;
    }

    /// <summary>
    /// Places the card in the given content-grid row with a Neutral-200 border of the caller's
    /// thickness and paints both the card and its inner control White. Corner radius is left to
    /// callers, so only the first and last cards are rounded.
    /// </summary>
    private ExtendedContentView CreateCard(int row, Thickness borderThickness, LabelValueControl labelValue)
    {
        var card = new ExtendedContentView();
        card.SetValue(Grid.RowProperty, row);
        card.SetValue(ExtendedContentView.BorderColorProperty, GetResource("Neutral-200"));
        card.SetValue(ExtendedContentView.BorderThicknessProperty, borderThickness);
        card.SetValue(ExtendedContentView.ContentBackgroundColorProperty, GetResource("White"));
        labelValue.SetValue(LabelValueControl.BackgroundColorProperty, GetResource("White"));
        card.SetValue(ContentView.ContentProperty, labelValue);
        return card;
    }

    /// <summary>
    /// The value binding may be a data path or, as for the type card, another Translate binding
    /// that shows fixed localized text.
    /// </summary>
    private static LabelValueControl CreateLabelValue(string labelKey, BindingBase valueBinding)
    {
        var labelValue = new LabelValueControl();
        labelValue.SetBinding(LabelValueControl.LabelTextProperty, Translate(labelKey));
        labelValue.SetBinding(LabelValueControl.ValueTextProperty, valueBinding);
        return labelValue;
    }

    /// <summary>
    /// Wraps the localization markup extension so labels update when the language changes.
    /// </summary>
    private static BindingBase Translate(string key)
    {
        var extension = new TranslateExtension { Text = key };
        // The cast selects the typed ProvideValue so a BindingBase comes back; no service provider
        // is passed.
        return ((IMarkupExtension<BindingBase>)extension).ProvideValue(null);
    }

    /// <summary>
    /// Page resources win over application resources; a missing key returns null, leaving the
    /// binding without a converter or color.
    /// </summary>
    private object GetResource(string key)
    {
        if (Resources.TryGetValue(key, out var value))
        {
            return value;
        }

        if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out value))
        {
            return value;
        }

        return null;
    }
}
