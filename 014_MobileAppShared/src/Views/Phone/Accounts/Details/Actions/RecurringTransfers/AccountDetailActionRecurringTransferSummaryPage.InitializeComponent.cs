/*
 * Builds the recurring transfer summary page in code: a scrollable stack of bordered sections
 * bound to RecurringTransferManager and to page properties such as Amount, FromDescription,
 * ContainsPause and EndDateText, then a divider and a confirm button bound to StartSignCommand.
 * The 'to' section starts with no top or bottom border. A data trigger on
 * IsVerificationOfPayeeEnabled gives it a bottom border, and the same flag shows the verification
 * section beneath it. Both pause sections appear only when ContainsPause is true.
 */
using LocalizationResourceManager.Maui;
using MobileApp.Shared.ViewControls.BankAccount;
using MobileApp.Shared.ViewControls.Common;
using MobileApp.Shared.ViewControls.RecurringTransfer;

namespace MobileApp.Shared.Views.Phone.Accounts.Details.Actions.RecurringTransfers;

/// <summary>
/// Represents a page that displays the details of a recurring transfer.
/// </summary>
[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class AccountDetailActionRecurringTransferSummaryPage : BaseContentPage
{
    /// <summary>
    /// Builds the page in code. The details grid has 15 auto rows (0–14), one per child; adding a
    /// section needs another row definition. Only the first and last sections get rounded corners,
    /// and each middle section omits its top border so adjoining borders don't double up.
    /// </summary>
    private void InitializeComponent()
    {
        Shell.SetTabBarIsVisible(this, false);
        this.SetDynamicResource(StatusBarColorProperty, "Primary-600");
        SetValue(IsDarkStatusBarProperty, true);
        SetBinding(TitleProperty, Translate("account_detail_action_recurring_transfer_summary_page_title"));

        var rootGrid = new Grid
        {
            RowSpacing = 0,
            RowDefinitions =
            {
                new RowDefinition(GridLength.Star),
                new RowDefinition(GridLength.Auto),
                new RowDefinition(GridLength.Auto)
            }
        };

        var detailsGrid = new Grid
        {
            RowSpacing = 0,
            Padding = new Thickness(16, 24)
        };
        for (var i = 0; i < 15; i++)
        {
            detailsGrid.RowDefinitions.Add(new RowDefinition(GridLength.Auto));
        }

        var messageControl = new MessageControl { Margin = new Thickness(0, 0, 0, 24) };
        Grid.SetRow(messageControl, 0);
        detailsGrid.Add(messageControl);

        var iconControl = new RecurringTransferSummaryIconControl();
        iconControl.SetBinding(RecurringTransferSummaryIconControl.ActionTypeProperty, new Binding("RecurringTransferManager.Type"));
        Grid.SetRow(iconControl, 1);
        detailsGrid.Add(iconControl);

        var infoLabel = new Label
        {
            FontSize = 16,
            HorizontalOptions = LayoutOptions.CenterAndExpand,
            HorizontalTextAlignment = TextAlignment.Center,
            Margin = new Thickness(0, 0, 0, 24)
        };
        infoLabel.SetBinding(Label.TextProperty, Translate("transfer_summary_info"));
        infoLabel.SetValue(Label.FontFamilyProperty, StaticResource("Mulish-600"));
        infoLabel.SetValue(Label.TextColorProperty, StaticResource("Neutral-700"));
        Grid.SetRow(infoLabel, 2);
        detailsGrid.Add(infoLabel);

        var typeSection = CreateSection(3, new Thickness(1), CreateLabelValue(
            "account_detail_action_recurring_transfer_detail_type",
            new Binding("RecurringTransferManager.ValidatedRecurringTransfer.TypeDescription")));
        typeSection.SetValue(ExtendedContentView.CornerRadiusProperty, new CornerRadius(8, 8, 0, 0));
        detailsGrid.Add(typeSection);

        detailsGrid.Add(CreateSection(4, new Thickness(1, 0, 1, 1), CreateLabelValue(
            "account_detail_action_recurring_transfer_detail_amount",
            new Binding("Amount"))));

        var fromAccount = new AccountControl();
        fromAccount.SetBinding(AccountControl.LabelTextProperty, Translate("account_detail_action_recurring_transfer_detail_from"));
        fromAccount.SetBinding(AccountControl.NameTextProperty, new Binding("RecurringTransferManager.ValidatedRecurringTransfer.TransferDebit.Name"));
        fromAccount.SetBinding(AccountControl.AccountTextProperty, new Binding("FromDescription"));
        fromAccount.SetValue(VisualElement.BackgroundColorProperty, StaticResource("White"));
        detailsGrid.Add(CreateSection(5, new Thickness(1, 0, 1, 1), fromAccount));

        var toAccount = new AccountControl();
        toAccount.SetBinding(AccountControl.LabelTextProperty, Translate("account_detail_action_recurring_transfer_detail_to"));
        toAccount.SetBinding(AccountControl.NameTextProperty, new Binding("RecurringTransferManager.ValidatedRecurringTransfer.TransferCredit.Name"));
        toAccount.SetBinding(AccountControl.AccountTextProperty, new Binding(
            "RecurringTransferManager.ValidatedRecurringTransfer.TransferCredit.BankAccountNumber",
            converter: (IValueConverter)StaticResource("IbanAccountToStringConverter")));
        toAccount.SetValue(VisualElement.BackgroundColorProperty, StaticResource("White"));
        var toSection = CreateSection(6, new Thickness(1, 0), toAccount);
        toSection.Triggers.Add(new DataTrigger(typeof(ExtendedContentView))
        {
            Binding = new Binding("RecurringTransferManager.BeneficiaryManager.IsVerificationOfPayeeEnabled"),
            Value = "False",
            Setters =
            {
                new Setter
                {
                    Property = ExtendedContentView.BorderThicknessProperty,
                    Value = new Thickness(1, 0, 1, 1)
                }
            }
        });
        detailsGrid.Add(toSection);

        var verificationControl = new BeneficiaryVerificationControl { Margin = new Thickness(12, 0, 12, 12) };
        verificationControl.SetBinding(BeneficiaryVerificationControl.BeneficiaryVerificationProperty, new Binding("RecurringTransferManager.BeneficiaryManager.BeneficiaryVerification"));
        verificationControl.SetBinding(BeneficiaryVerificationControl.MoreInfoCommandProperty, new Binding("BeneficiaryVerificationMoreInfoCommand"));
        verificationControl.SetValue(BeneficiaryVerificationControl.ShowMessageProperty, true);
        var verificationSection = CreateSection(7, new Thickness(1, 0, 1, 1), verificationControl);
        verificationSection.SetBinding(IsVisibleProperty, new Binding("RecurringTransferManager.BeneficiaryManager.IsVerificationOfPayeeEnabled"));
        detailsGrid.Add(verificationSection);

        var statementControl = CreateLabelValue(
            "account_detail_action_recurring_transfer_detail_statement",
            new Binding("RecurringTransferManager.ValidatedRecurringTransfer.Statement",
                converter: (IValueConverter)StaticResource("StatementToStringConverter")));
        statementControl.SetValue(LabelValueControl.LineBreakModeProperty, LineBreakMode.WordWrap);
        detailsGrid.Add(CreateSection(8, new Thickness(1, 0, 1, 1), statementControl));

        detailsGrid.Add(CreateSection(9, new Thickness(1, 0, 1, 1), CreateLabelValue(
            "account_detail_action_recurring_transfer_detail_start",
            new Binding("RecurringTransferManager.ValidatedRecurringTransfer.StartDate",
                converter: (IValueConverter)StaticResource("DateTimeToStringConverter")))));

        detailsGrid.Add(CreateSection(10, new Thickness(1, 0, 1, 1), CreateLabelValue(
            "account_detail_action_recurring_transfer_detail_frequency",
            new Binding("RecurringTransferManager.ValidatedRecurringTransfer.FrequencyTypeDescription"))));

        var pauseStartSection = CreateSection(11, new Thickness(1, 0, 1, 1), CreateLabelValue(
            "account_detail_action_recurring_transfer_detail_start_break",
            new Binding("RecurringTransferManager.ValidatedRecurringTransfer.CancellationStartDate",
                converter: (IValueConverter)StaticResource("DateTimeToStringConverter"))));
        pauseStartSection.SetBinding(IsVisibleProperty, new Binding("ContainsPause"));
        detailsGrid.Add(pauseStartSection);

        var pauseEndSection = CreateSection(12, new Thickness(1, 0, 1, 1), CreateLabelValue(
            "account_detail_action_recurring_transfer_detail_end_break",
            new Binding("RecurringTransferManager.ValidatedRecurringTransfer.CancellationEndDate",
                converter: (IValueConverter)StaticResource("DateTimeToStringConverter"))));
        pauseEndSection.SetBinding(IsVisibleProperty, new Binding("ContainsPause"));
        detailsGrid.Add(pauseEndSection);

        detailsGrid.Add(CreateSection(13, new Thickness(1, 0, 1, 1), CreateLabelValue(
            "account_detail_action_recurring_transfer_detail_next_execution",
            new Binding("RecurringTransferManager.ValidatedRecurringTransfer.NextExecution",
                converter: (IValueConverter)StaticResource("DateTimeToStringConverter")))));

        var endSection = CreateSection(14, new Thickness(1, 0, 1, 1), CreateLabelValue(
            "account_detail_action_recurring_transfer_detail_end",
            new Binding("EndDateText")));
        endSection.SetValue(ExtendedContentView.CornerRadiusProperty, new CornerRadius(0, 0, 8, 8));
        detailsGrid.Add(endSection);

        var scrollView = new ScrollView { Content = detailsGrid };
        Grid.SetRow(scrollView, 0);
        rootGrid.Add(scrollView);

        var rule = new RuleControl();
        Grid.SetRow(rule, 1);
        rule.SetValue(BoxView.ColorProperty, StaticResource("Neutral-200"));
        rootGrid.Add(rule);

        var confirmButton = new BackgroundImageButton
        {
            HorizontalOptions = LayoutOptions.FillAndExpand,
            Margin = new Thickness(16, 8)
        };
        Grid.SetRow(confirmButton, 2);
        confirmButton.SetBinding(BackgroundImageButton.TextProperty, Translate("profile_biometrics_confirm"));
        confirmButton.SetBinding(BackgroundImageButton.IsLoadingProperty, new Binding("IsLoading"));
        confirmButton.SetBinding(BackgroundImageButton.CommandProperty, new Binding("StartSignCommand"));
        rootGrid.Add(confirmButton);

        Content = rootGrid;
    }

    /// <summary>
    /// Colors come only from application resources through StaticResource, since this helper is
    /// static and cannot see page resources.
    /// </summary>
    private static ExtendedContentView CreateSection(int row, Thickness borderThickness, View content)
    {
        var section = new ExtendedContentView();
        Grid.SetRow(section, row);
        section.SetValue(ExtendedContentView.BorderThicknessProperty, borderThickness);
        section.SetValue(ExtendedContentView.BorderColorProperty, StaticResource("Neutral-200"));
        section.SetValue(ExtendedContentView.ContentBackgroundColorProperty, StaticResource("White"));
        section.Content = content;
        return section;
    }

    private static LabelValueControl CreateLabelValue(string labelKey, BindingBase valueBinding)
    {
        var control = new LabelValueControl();
        control.SetBinding(LabelValueControl.LabelTextProperty, Translate(labelKey));
        control.SetBinding(LabelValueControl.ValueTextProperty, valueBinding);
        // The inner control is painted White as well, so it matches the section's content
        // background.
        control.SetValue(VisualElement.BackgroundColorProperty, StaticResource("White"));
        return control;
    }

    /// <summary>
    /// Returns null when there is no current application or the key is absent, so a missing
    /// resource silently leaves the property null.
    /// </summary>
    private static object StaticResource(string key) =>
        Application.Current?.Resources.TryGetValue(key, out var value) == true ? value : null;

    /// <summary>
    /// Yields a binding that updates the text when the culture changes.
    /// </summary>
    private static BindingBase Translate(string key) =>
        new TranslateExtension { Text = key }.ProvideValue(null);
}
