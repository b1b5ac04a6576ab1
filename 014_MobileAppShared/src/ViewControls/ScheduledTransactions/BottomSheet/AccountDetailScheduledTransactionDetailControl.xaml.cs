using System.CodeDom.Compiler;
using System.Diagnostics.CodeAnalysis;
using LocalizationResourceManager.Maui;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;
using MobileApp.Shared.ViewControls.BankAccount;
using MobileApp.Shared.ViewControls.BottomSheet;
using MobileApp.Shared.ViewControls.Common;

namespace MobileApp.Shared.ViewControls.ScheduledTransactions.BottomSheet;

public partial class AccountDetailScheduledTransactionDetailControl : BottomSheetContentControl
{
	private const string SelectedTransactionPath = "AccountDetailManager.SelectedTransaction";

	[GeneratedCode("Microsoft.Maui.Controls.SourceGen", "1.0.0.0")]
	[MemberNotNull("TransactionAmountSection")]
	private void InitializeComponent()
	{
		Grid grid = new Grid();
		ScrollView scrollView = new ScrollView();
		Grid grid2 = new Grid();
		BindableMessageControl bindableMessageControl = new BindableMessageControl();
		ExtendedContentView extendedContentView = new ExtendedContentView();
		StackLayout transactionAmountSection = new StackLayout();
		Label label = new Label();
		TransactionAmountControl transactionAmountControl = new TransactionAmountControl();
		ExtendedContentView extendedContentView2 = new ExtendedContentView();
		AccountControl accountControl = new AccountControl();
		ExtendedContentView extendedContentView3 = new ExtendedContentView();
		AccountControl accountControl2 = new AccountControl();
		ExtendedContentView extendedContentView4 = new ExtendedContentView();
		MultiBinding multiBinding = new MultiBinding();
		BeneficiaryVerificationControl beneficiaryVerificationControl = new BeneficiaryVerificationControl();
		ExtendedContentView extendedContentView5 = new ExtendedContentView();
		LabelValueControl labelValueControl = new LabelValueControl();
		ExtendedContentView extendedContentView6 = new ExtendedContentView();
		LabelValueControl labelValueControl2 = new LabelValueControl();
		MessageControl messageControl = new MessageControl();
		RuleControl ruleControl = new RuleControl();
		ExtendedButton extendedButton = new ExtendedButton();
		ExtendedButton extendedButton2 = new ExtendedButton();
		TransactionAmountSection = transactionAmountSection;

		grid.SetValue(Grid.RowSpacingProperty, 0.0);
		grid.SetValue(Layout.PaddingProperty, new Thickness(16.0, 24.0));
		grid.RowDefinitions.Add(new RowDefinition(GridLength.Star));
		grid.RowDefinitions.Add(new RowDefinition(GridLength.Auto));
		grid.RowDefinitions.Add(new RowDefinition(GridLength.Auto));
		grid.RowDefinitions.Add(new RowDefinition(GridLength.Auto));

		scrollView.SetValue(Grid.RowProperty, 0);
		grid2.SetValue(Grid.RowSpacingProperty, 0.0);
		for (int row = 0; row < 8; row++)
		{
			grid2.RowDefinitions.Add(new RowDefinition(GridLength.Auto));
		}

		bindableMessageControl.SetValue(Grid.RowProperty, 0);
		bindableMessageControl.SetValue(View.MarginProperty, new Thickness(0.0, 0.0, 0.0, 20.0));
		bindableMessageControl.SetBinding(BindableMessageControl.MessageProperty, new Binding(SelectedTransactionPath + ".Message"));
		grid2.Children.Add(bindableMessageControl);

		extendedContentView.SetValue(Grid.RowProperty, 1);
		extendedContentView.SetValue(ExtendedContentView.CornerRadiusProperty, new CornerRadius(8.0, 8.0, 0.0, 0.0));
		extendedContentView.SetValue(ExtendedContentView.BorderColorProperty, GetResource("Neutral-200"));
		extendedContentView.SetValue(ExtendedContentView.BorderThicknessProperty, new Thickness(1.0));
		extendedContentView.SetValue(AutomationProperties.IsInAccessibleTreeProperty, false);
		extendedContentView.SetValue(ExtendedContentView.ContentBackgroundColorProperty, GetResource("White"));

		transactionAmountSection.SetValue(StackBase.SpacingProperty, 0.0);
		transactionAmountSection.SetValue(View.HorizontalOptionsProperty, LayoutOptions.FillAndExpand);
		transactionAmountSection.SetValue(AutomationProperties.IsInAccessibleTreeProperty, true);
		transactionAmountSection.SetBinding(SemanticProperties.DescriptionProperty, new Binding("SelectedTransactionAmountName"));
		transactionAmountSection.SetValue(Layout.PaddingProperty, new Thickness(12.0));

		label.SetBinding(Label.TextProperty, Translate("account_detail_transaction_detail_amount"));
		label.SetValue(Label.FontFamilyProperty, GetResource("Mulish-700"));
		label.SetValue(Label.FontSizeProperty, 14.0);
		label.SetValue(Label.TextColorProperty, GetResource("Neutral-700"));
		label.SetValue(View.MarginProperty, new Thickness(0.0, 0.0, 0.0, 4.0));
		label.SetValue(View.HorizontalOptionsProperty, LayoutOptions.StartAndExpand);
		transactionAmountSection.Children.Add(label);

		transactionAmountControl.SetValue(View.HorizontalOptionsProperty, LayoutOptions.StartAndExpand);
		transactionAmountControl.SetBinding(TransactionAmountControl.TransactionProperty, new Binding(SelectedTransactionPath));
		transactionAmountSection.Children.Add(transactionAmountControl);
		extendedContentView.SetValue(ContentView.ContentProperty, transactionAmountSection);
		grid2.Children.Add(extendedContentView);

		extendedContentView2.SetValue(Grid.RowProperty, 2);
		extendedContentView2.SetValue(ExtendedContentView.BorderThicknessProperty, new Thickness(1.0, 0.0, 1.0, 1.0));
		extendedContentView2.SetValue(ExtendedContentView.BorderColorProperty, GetResource("Neutral-200"));
		extendedContentView2.SetValue(ExtendedContentView.ContentBackgroundColorProperty, GetResource("White"));
		extendedContentView2.SetBinding(VisualElement.IsVisibleProperty, new Binding(SelectedTransactionPath + ".FromAccountName", converter: (IValueConverter)GetResource("StringIsNullOrEmptyToBoolConverterInverted")));
		accountControl.SetBinding(AccountControl.LabelTextProperty, Translate("account_detail_transaction_detail_from"));
		accountControl.SetBinding(AccountControl.NameTextProperty, new Binding(SelectedTransactionPath + ".FromAccountName"));
		accountControl.SetBinding(AccountControl.AccountTextProperty, new Binding("FromDescription"));
		accountControl.SetValue(AccountControl.BackgroundColorProperty, GetResource("White"));
		extendedContentView2.SetValue(ContentView.ContentProperty, accountControl);
		grid2.Children.Add(extendedContentView2);

		extendedContentView3.SetValue(Grid.RowProperty, 3);
		extendedContentView3.SetValue(ExtendedContentView.BorderThicknessProperty, new Thickness(1.0, 0.0));
		extendedContentView3.SetValue(ExtendedContentView.BorderColorProperty, GetResource("Neutral-200"));
		extendedContentView3.SetValue(ExtendedContentView.ContentBackgroundColorProperty, GetResource("White"));
		extendedContentView3.SetBinding(VisualElement.IsVisibleProperty, new Binding(SelectedTransactionPath + ".ToAccountName", converter: (IValueConverter)GetResource("StringIsNullOrEmptyToBoolConverterInverted")));
		accountControl2.SetBinding(AccountControl.LabelTextProperty, Translate("account_detail_transaction_detail_to"));
		accountControl2.SetBinding(AccountControl.NameTextProperty, new Binding(SelectedTransactionPath + ".ToAccountName"));
		accountControl2.SetBinding(AccountControl.AccountTextProperty, new Binding(SelectedTransactionPath + ".ToAccountNumber", converter: (IValueConverter)GetResource("IbanAccountToStringConverter")));
		accountControl2.SetValue(AccountControl.BackgroundColorProperty, GetResource("White"));
		extendedContentView3.SetValue(ContentView.ContentProperty, accountControl2);
		grid2.Children.Add(extendedContentView3);

		extendedContentView4.SetValue(Grid.RowProperty, 4);
		extendedContentView4.SetValue(ExtendedContentView.BorderThicknessProperty, new Thickness(1.0, 0.0));
		extendedContentView4.SetValue(ExtendedContentView.BorderColorProperty, GetResource("Neutral-200"));
		extendedContentView4.SetValue(ExtendedContentView.ContentBackgroundColorProperty, GetResource("White"));
		multiBinding.Converter = (IMultiValueConverter)GetResource("AllTrueConverter");
		multiBinding.Bindings.Add(new Binding("BeneficiaryManager.IsVerificationOfPayeeEnabled"));
		multiBinding.Bindings.Add(new Binding(SelectedTransactionPath + ".BeneficiaryVerification", converter: (IValueConverter)GetResource("HasValueConverter")));
		multiBinding.Bindings.Add(new Binding(SelectedTransactionPath + ".ToAccountName", converter: (IValueConverter)GetResource("StringIsNullOrEmptyToBoolConverterInverted")));
		extendedContentView4.SetBinding(VisualElement.IsVisibleProperty, multiBinding);
		beneficiaryVerificationControl.SetBinding(BeneficiaryVerificationControl.BeneficiaryVerificationProperty, new Binding(SelectedTransactionPath + ".BeneficiaryVerification"));
		beneficiaryVerificationControl.SetBinding(BeneficiaryVerificationControl.MoreInfoCommandProperty, new Binding("BeneficiaryVerificationMoreInfoCommand"));
		beneficiaryVerificationControl.SetValue(BeneficiaryVerificationControl.ShowMessageProperty, true);
		beneficiaryVerificationControl.SetValue(View.MarginProperty, new Thickness(12.0, 0.0, 12.0, 12.0));
		extendedContentView4.SetValue(ContentView.ContentProperty, beneficiaryVerificationControl);
		grid2.Children.Add(extendedContentView4);

		extendedContentView5.SetValue(Grid.RowProperty, 5);
		extendedContentView5.SetValue(ExtendedContentView.BorderColorProperty, GetResource("Neutral-200"));
		extendedContentView5.SetValue(ExtendedContentView.BorderThicknessProperty, new Thickness(1.0));
		extendedContentView5.SetValue(ExtendedContentView.ContentBackgroundColorProperty, GetResource("White"));
		labelValueControl.SetBinding(LabelValueControl.LabelTextProperty, Translate("account_detail_transaction_detail_statement"));
		labelValueControl.SetBinding(LabelValueControl.ValueTextProperty, new Binding(SelectedTransactionPath + ".Statement", converter: (IValueConverter)GetResource("StatementToStringConverter")));
		labelValueControl.SetValue(LabelValueControl.BackgroundColorProperty, GetResource("White"));
		labelValueControl.SetValue(LabelValueControl.LineBreakModeProperty, LineBreakMode.WordWrap);
		extendedContentView5.SetValue(ContentView.ContentProperty, labelValueControl);
		grid2.Children.Add(extendedContentView5);

		extendedContentView6.SetValue(Grid.RowProperty, 6);
		extendedContentView6.SetValue(ExtendedContentView.CornerRadiusProperty, new CornerRadius(0.0, 0.0, 8.0, 8.0));
		extendedContentView6.SetValue(ExtendedContentView.BorderColorProperty, GetResource("Neutral-200"));
		extendedContentView6.SetValue(ExtendedContentView.BorderThicknessProperty, new Thickness(1.0, 0.0, 1.0, 1.0));
		extendedContentView6.SetValue(ExtendedContentView.ContentBackgroundColorProperty, GetResource("White"));
		labelValueControl2.SetBinding(LabelValueControl.LabelTextProperty, Translate("account_detail_transaction_detail_scheduled_execution_date"));
		labelValueControl2.SetBinding(LabelValueControl.ValueTextProperty, new Binding(SelectedTransactionPath + ".ExecutionDate", converter: (IValueConverter)GetResource("DateTimeToStringConverter")));
		labelValueControl2.SetValue(LabelValueControl.BackgroundColorProperty, GetResource("White"));
		extendedContentView6.SetValue(ContentView.ContentProperty, labelValueControl2);
		grid2.Children.Add(extendedContentView6);

		messageControl.SetValue(Grid.RowProperty, 7);
		messageControl.SetValue(View.MarginProperty, new Thickness(0.0, 20.0, 0.0, 0.0));
		grid2.Children.Add(messageControl);
		scrollView.Content = grid2;
		grid.Children.Add(scrollView);

		ruleControl.SetValue(Grid.RowProperty, 1);
		ruleControl.SetValue(BoxView.ColorProperty, GetResource("Neutral-200"));
		ruleControl.SetValue(View.MarginProperty, new Thickness(0.0, 32.0, 0.0, 0.0));
		grid.Children.Add(ruleControl);

		extendedButton.SetValue(Grid.RowProperty, 2);
		extendedButton.SetBinding(VisualElement.IsVisibleProperty, new Binding(SelectedTransactionPath + ".CanCancel"));
		extendedButton.SetBinding(Button.TextProperty, Translate("account_detail_transaction_detail_cancel"));
		extendedButton.SetValue(VisualElement.StyleProperty, GetResource("SecondaryButtonStyle"));
		extendedButton.SetValue(View.HorizontalOptionsProperty, LayoutOptions.FillAndExpand);
		extendedButton.SetValue(View.MarginProperty, new Thickness(0.0, 32.0, 0.0, 0.0));
		extendedButton.SetBinding(Button.CommandProperty, new Binding("CancelCommand"));
		extendedButton.SetValue(Button.ImageSourceProperty, ImageSource.FromFile("icon_stop_x"));
		extendedButton.SetValue(ExtendedButton.IconPositionProperty, GetResource("LeadingIcon"));
		grid.Children.Add(extendedButton);

		extendedButton2.SetValue(Grid.RowProperty, 3);
		extendedButton2.SetBinding(Button.TextProperty, Translate("account_detail_transaction_detail_close"));
		extendedButton2.SetValue(VisualElement.StyleProperty, GetResource("SecondaryButtonStyle"));
		extendedButton2.SetValue(View.HorizontalOptionsProperty, LayoutOptions.FillAndExpand);
		extendedButton2.SetValue(View.MarginProperty, new Thickness(0.0, 12.0, 0.0, 0.0));
		extendedButton2.SetBinding(Button.CommandProperty, new Binding("CloseCommand"));
		grid.Children.Add(extendedButton2);

		SetValue(ContentView.ContentProperty, grid);
	}

	private object GetResource(string key)
	{
		if (Resources.TryGetValue(key, out object value))
		{
			return value;
		}
		return Application.Current.Resources[key];
	}

	private static BindingBase Translate(string key)
	{
		TranslateExtension translateExtension = new TranslateExtension();
		translateExtension.Text = key;
		return ((IMarkupExtension<BindingBase>)translateExtension).ProvideValue(null);
	}
}
