/*
 * Builds the bank-account details page entirely in code. A root grid shows an error message in its
 * first row when AccountDetails is null, and otherwise a scrolling stack of bordered label/value
 * rows. A bottom sheet holding the third-party clause details is layered over both rows. Colours,
 * fonts and converters come from FindResource, and label text comes from translated bindings.
 */
namespace MobileApp.Shared.Views.Phone.Accounts.Details.Actions;

using LocalizationResourceManager.Maui;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using MobileApp.Shared.ViewControls.BankAccount.BottomSheet;
using MobileApp.Shared.ViewControls.BottomSheet;
using MobileApp.Shared.ViewControls.Common;

/// <summary>
/// AccountDetailActionBankAccountDetailsPage
/// </summary>
public partial class AccountDetailActionBankAccountDetailsPage : BaseContentPage
{
	private StackLayout MandateHoldersStackLayout;
	private BottomSheetControl BottomSheetThirdPartyClause;

	public AccountDetailActionBankAccountDetailsPage()
	{
		InitializeComponent();
	}

	private object LoadDataTemplate() => new BankDetailsTemplateBuilder().LoadDataTemplate();

	/// <summary>
	/// Both named controls are registered in the page's name scope before the fields are assigned,
	/// so they can be found by name as well as through the fields.
	/// </summary>
	private void InitializeComponent()
	{
		var rootGrid = new Grid();
		var mandateHoldersStackLayout = new StackLayout();
		var bottomSheet = new BottomSheetControl();

		var nameScope = Microsoft.Maui.Controls.Internals.NameScope.GetNameScope(this) ?? new Microsoft.Maui.Controls.Internals.NameScope();
		Microsoft.Maui.Controls.Internals.NameScope.SetNameScope(this, nameScope);
		nameScope.RegisterName("MandateHoldersStackLayout", mandateHoldersStackLayout);
		if (mandateHoldersStackLayout.StyleId == null)
		{
			mandateHoldersStackLayout.StyleId = "MandateHoldersStackLayout";
		}

		nameScope.RegisterName("BottomSheetThirdPartyClause", bottomSheet);
		if (bottomSheet.StyleId == null)
		{
			bottomSheet.StyleId = "BottomSheetThirdPartyClause";
		}

		MandateHoldersStackLayout = mandateHoldersStackLayout;
		BottomSheetThirdPartyClause = bottomSheet;

		this.SetDynamicResource(BaseContentPage.StatusBarColorProperty, "Primary-600");
		this.SetValue(BaseContentPage.IsDarkStatusBarProperty, true);
		this.SetBinding(Page.TitleProperty, Translate("account_detail_action_bank_account_details_title"));
		Shell.SetNavBarHasShadow(this, false);

		rootGrid.RowDefinitions.Add(new RowDefinition(GridLength.Auto));
		rootGrid.RowDefinitions.Add(new RowDefinition(GridLength.Star));

		// Error shown when no account details are available
		var errorContainer = new ContentView();
		Grid.SetRow(errorContainer, 0);
		errorContainer.SetBinding(VisualElement.IsVisibleProperty, new Binding("AccountDetailManager.AccountDetails", converter: (IValueConverter)FindResource("NullToBoolConverterInverted")));
		var errorMessage = new MessageControl { Margin = new Thickness(16) };
		errorContainer.Content = errorMessage;
		rootGrid.Children.Add(errorContainer);

		var scrollView = new ScrollView();
		Grid.SetRow(scrollView, 1);
		scrollView.SetBinding(VisualElement.IsVisibleProperty, new Binding("AccountDetailManager.AccountDetails", converter: (IValueConverter)FindResource("NullToBoolConverter")));

		var mainGrid = new Grid
		{
			RowSpacing = 0,
			Padding = new Thickness(16, 24),
		};
		for (int i = 0; i < 7; i++)
		{
			mainGrid.RowDefinitions.Add(new RowDefinition(GridLength.Auto));
		}

		var ctrlImportError = new MessageControl();
		Grid.SetRow(ctrlImportError, 0);
		ctrlImportError.SetValue(Border.PaddingProperty, new Thickness(0, 0, 0, 16));
		mainGrid.Children.Add(ctrlImportError);

		// Holder name
		var bankAccountBorder = CreateDetailBorder(1, new Thickness(1));
		bankAccountBorder.SetValue(ExtendedContentView.CornerRadiusProperty, new CornerRadius(8, 8, 0, 0));
		bankAccountBorder.Content = CreateDetailValue(
			"account_detail_action_bank_account_details_name",
			new Binding("AccountDetailManager.AccountDetails.BankAccount.NameHolder"));
		mainGrid.Children.Add(bankAccountBorder);

		// User description
		var descriptionBorder = CreateDetailBorder(2, new Thickness(1, 0, 1, 1));
		var bankAccountDescription = CreateDetailValue(
			"account_detail_action_bank_account_details_description_label",
			new Binding("AccountDetailManager.AccountDetails.BankAccount.UserDescription"));
		bankAccountDescription.SetBinding(SemanticProperties.HintProperty, Translate("accessibility_double_tap_to_edit"));
		bankAccountDescription.SetBinding(LabelValueControl.TapCommandProperty, new Binding("ModifyUserDescriptionCommand"));
		bankAccountDescription.SetBinding(VisualElement.IsEnabledProperty, new Binding("AccountDetailManager.SelectedAccount.IsUserDescriptionModifiable"));
		bankAccountDescription.SetBinding(LabelValueControl.PlaceholderTextProperty, Translate("account_detail_action_bank_account_details_description_placeholder"));
		bankAccountDescription.SetValue(LabelValueControl.IconSourceProperty, ImageSource.FromFile("icon_pen"));
		descriptionBorder.Content = bankAccountDescription;
		mainGrid.Children.Add(descriptionBorder);

		// Opening date
		var openingDateBorder = CreateDetailBorder(3, new Thickness(1, 0, 1, 1));
		openingDateBorder.Content = CreateDetailValue(
			"account_detail_action_bank_account_details_opening_date",
			new Binding("AccountDetailManager.AccountDetails.OpeningDate", converter: (IValueConverter)FindResource("DateTimeToStringConverter")));
		mainGrid.Children.Add(openingDateBorder);

		// Account type
		var typeBorder = CreateDetailBorder(4, new Thickness(1, 0, 1, 1));
		typeBorder.SetBinding(ExtendedContentView.CornerRadiusProperty, new MultiBinding
		{
			Converter = (IMultiValueConverter)FindResource("AccountDetailActionBankAccountDetailsThirdPartyClauseCornerRadiusConverter"),
			Bindings = { new Binding("Holder"), new Binding("ThirdPartyClause") },
		});
		typeBorder.Content = CreateDetailValue(
			"account_detail_action_bank_account_details_type",
			new Binding("AccountDetailManager.AccountDetails.BankAccount.TypeDescription"));
		mainGrid.Children.Add(typeBorder);

		// Mandate holders
		var mandateHoldersBorder = CreateDetailBorder(5, new Thickness(1, 0, 1, 1));
		mandateHoldersBorder.SetBinding(VisualElement.IsVisibleProperty, new Binding("MandateHolders", converter: (IValueConverter)FindResource("TextToVisibilityConverter")));
		mandateHoldersBorder.SetBinding(ExtendedContentView.CornerRadiusProperty, new MultiBinding
		{
			Converter = (IMultiValueConverter)FindResource("AccountDetailActionBankAccountDetailsThirdPartyClauseCornerRadiusConverter"),
			Bindings = { new Binding("ThirdPartyClause") },
		});

		mandateHoldersStackLayout.SetValue(AutomationProperties.IsInAccessibleTreeProperty, true);
		mandateHoldersStackLayout.Padding = new Thickness(12);
		mandateHoldersStackLayout.Orientation = StackOrientation.Vertical;

		var mandateHoldersLabel = new Label { HorizontalOptions = LayoutOptions.Fill };
		mandateHoldersLabel.SetBinding(Label.TextProperty, Translate("account_detail_action_bank_account_details_mandate_holders"));
		ApplyLabelStyle(mandateHoldersLabel, 14, "Neutral-700");
		mandateHoldersStackLayout.Children.Add(mandateHoldersLabel);

		var holdersStackLayout = new StackLayout { Orientation = StackOrientation.Vertical };
		holdersStackLayout.SetBinding(BindableLayout.ItemsSourceProperty, new Binding("HoldersList"));
		BindableLayout.SetItemTemplate(holdersStackLayout, new DataTemplate(LoadDataTemplate));
		mandateHoldersStackLayout.Children.Add(holdersStackLayout);

		mandateHoldersBorder.Content = mandateHoldersStackLayout;
		mainGrid.Children.Add(mandateHoldersBorder);

		// Third party clause
		var thirdPartyClauseBorder = CreateDetailBorder(6, new Thickness(1, 0, 1, 1));
		thirdPartyClauseBorder.SetBinding(VisualElement.IsVisibleProperty, new Binding("ThirdPartyClause", converter: (IValueConverter)FindResource("NullToBoolConverter")));
		thirdPartyClauseBorder.SetValue(ExtendedContentView.CornerRadiusProperty, new CornerRadius(0, 0, 8, 8));

		var thirdPartyClauseGrid = new Grid { Padding = new Thickness(12) };
		thirdPartyClauseGrid.SetValue(AutomationProperties.IsInAccessibleTreeProperty, true);
		thirdPartyClauseGrid.RowDefinitions.Add(new RowDefinition(GridLength.Auto));
		thirdPartyClauseGrid.RowDefinitions.Add(new RowDefinition(GridLength.Auto));
		thirdPartyClauseGrid.RowDefinitions.Add(new RowDefinition(GridLength.Auto));
		thirdPartyClauseGrid.ColumnDefinitions.Add(new ColumnDefinition(GridLength.Auto));
		thirdPartyClauseGrid.ColumnDefinitions.Add(new ColumnDefinition(GridLength.Star));

		var cardInfoThirdPartyClause = new Label { HorizontalOptions = LayoutOptions.Fill };
		Grid.SetRow(cardInfoThirdPartyClause, 0);
		Grid.SetColumn(cardInfoThirdPartyClause, 0);
		cardInfoThirdPartyClause.SetBinding(Label.TextProperty, Translate("card_info_third_party_clause_titel"));
		ApplyLabelStyle(cardInfoThirdPartyClause, 14, "Neutral-700");
		thirdPartyClauseGrid.Children.Add(cardInfoThirdPartyClause);

		var bankAccountBeneficiaryName = new Label { HorizontalOptions = LayoutOptions.Fill };
		Grid.SetRow(bankAccountBeneficiaryName, 1);
		Grid.SetColumn(bankAccountBeneficiaryName, 0);
		bankAccountBeneficiaryName.SetBinding(Label.TextProperty, new Binding("ThirdPartyClause.Beneficiary"));
		ApplyLabelStyle(bankAccountBeneficiaryName, 16, "Neutral-900");
		thirdPartyClauseGrid.Children.Add(bankAccountBeneficiaryName);

		var expirationDateStack = new StackLayout
		{
			Spacing = 4,
			Padding = new Thickness(0, 0, 0, 4),
			Orientation = StackOrientation.Horizontal,
		};
		Grid.SetRow(expirationDateStack, 2);
		Grid.SetColumn(expirationDateStack, 0);

		var expirationDateCaption = new Label();
		ApplyLabelStyle(expirationDateCaption, 16, "Primary-Pro-600");
		expirationDateCaption.SetBinding(Label.TextProperty, Translate("card_info_third_party_clause_expiration_date"));
		expirationDateStack.Children.Add(expirationDateCaption);

		var expirationDateValue = new Label();
		ApplyLabelStyle(expirationDateValue, 16, "Primary-Pro-600");
		expirationDateValue.SetBinding(Label.TextProperty, new Binding("ThirdPartyClause.ExpirationDate", converter: (IValueConverter)FindResource("DateTimeToStringConverter")));
		expirationDateStack.Children.Add(expirationDateValue);
		thirdPartyClauseGrid.Children.Add(expirationDateStack);

		var btnInfoBankAccountThirdPartyClause = new ImageButton
		{
			Source = ImageSource.FromFile("icon_info"),
			VerticalOptions = LayoutOptions.Center,
			HorizontalOptions = LayoutOptions.End,
			Margin = new Thickness(0, 0, 4, 0),
		};
		Grid.SetColumn(btnInfoBankAccountThirdPartyClause, 1);
		Grid.SetRow(btnInfoBankAccountThirdPartyClause, 0);
		Grid.SetRowSpan(btnInfoBankAccountThirdPartyClause, 3);
		btnInfoBankAccountThirdPartyClause.SetValue(VisualElement.BackgroundColorProperty, FindResource("White"));
		btnInfoBankAccountThirdPartyClause.SetBinding(ImageButton.CommandProperty, new Binding("OpenThirdPartyClauseInfoCommand"));
		thirdPartyClauseGrid.Children.Add(btnInfoBankAccountThirdPartyClause);

		thirdPartyClauseBorder.Content = thirdPartyClauseGrid;
		mainGrid.Children.Add(thirdPartyClauseBorder);

		scrollView.Content = mainGrid;
		rootGrid.Children.Add(scrollView);

		// Third party clause info sheet
		Grid.SetRow(bottomSheet, 0);
		Grid.SetRowSpan(bottomSheet, 2);
		var thirdPartyClauseDetail = new AccountDetailThirdPartyClauseDetailControl();
		thirdPartyClauseDetail.SetBinding(AccountDetailThirdPartyClauseDetailControl.CloseCommandProperty, new Binding("CloseThirdPartyClauseInfoCommand"));
		thirdPartyClauseDetail.SetBinding(AccountDetailThirdPartyClauseDetailControl.ViewMyOfficesCommandProperty, new Binding("ViewMyOfficesCommand"));
		thirdPartyClauseDetail.SetBinding(AccountDetailThirdPartyClauseDetailControl.FaqCommandProperty, new Binding("ViewFaqCommand"));
		bottomSheet.SetValue(BottomSheetControl.SheetContentProperty, thirdPartyClauseDetail);
		rootGrid.Children.Add(bottomSheet);

		this.Content = rootGrid;
	}

	/// <summary>
	/// Rows after the first pass a top thickness of 0, so neighbouring borders share one line
	/// instead of doubling it.
	/// </summary>
	private ExtendedContentView CreateDetailBorder(int row, Thickness borderThickness)
	{
		var border = new ExtendedContentView();
		Grid.SetRow(border, row);
		border.SetValue(ExtendedContentView.BorderColorProperty, FindResource("Neutral-200"));
		border.SetValue(ExtendedContentView.BorderThicknessProperty, borderThickness);
		border.SetValue(ExtendedContentView.ContentBackgroundColorProperty, FindResource("White"));
		return border;
	}

	private LabelValueControl CreateDetailValue(string labelKey, BindingBase valueBinding)
	{
		var control = new LabelValueControl();
		control.SetValue(AutomationProperties.IsInAccessibleTreeProperty, true);
		control.SetValue(LabelValueControl.IsSelectableProperty, true);
		control.SetBinding(LabelValueControl.LabelTextProperty, Translate(labelKey));
		control.SetBinding(LabelValueControl.ValueTextProperty, valueBinding);
		control.SetValue(LabelValueControl.BackgroundColorProperty, FindResource("White"));
		return control;
	}

	private void ApplyLabelStyle(Label label, double fontSize, string textColorKey)
	{
		label.SetValue(Label.FontFamilyProperty, FindResource("Mulish-700"));
		label.FontSize = fontSize;
		label.SetValue(Label.TextColorProperty, FindResource(textColorKey));
	}

	/// <summary>
	/// Checks the page's own resources, then the application's, and returns null when neither holds
	/// the key.
	/// </summary>
	private object FindResource(string key)
	{
		if (Resources.TryGetValue(key, out var value))
		{
			return value;
		}

		return Application.Current?.Resources.TryGetValue(key, out value) == true ? value : null;
	}

	private static BindingBase Translate(string key) =>
		new TranslateExtension { Text = key }.ProvideValue(null);
}
