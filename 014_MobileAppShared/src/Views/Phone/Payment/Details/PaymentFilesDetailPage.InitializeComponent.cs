/*
 * Builds the payment file detail page in code. It is a scrolling grid of message, validations,
 * file header with subsets, signing total and button, and delete section, each shown or hidden by
 * view-model bindings, with a deletion confirmation sheet layered above. The named fields are
 * created first and registered in the page's name scope so lookups by name find them.
 */
using System.Diagnostics.CodeAnalysis;
using LocalizationResourceManager.Maui;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Shapes;
using MobileApp.Shared.Behaviors.Common;
using MobileApp.Shared.Localization;
using MobileApp.Shared.ViewControls.BottomSheet;
using MobileApp.Shared.ViewControls.Common;
using MobileApp.Shared.ViewControls.Common.BottomSheet;
using ZalriFen.Frontend.Shared.Modules.PaymentFiles.Enums;

namespace MobileApp.Shared.Views.Phone.Payment.Details;

public partial class PaymentFilesDetailPage : BaseContentPage
{
	private Grid ContentContainer;
	private StackLayout StackLayout;
	private LayoutItemTappedBehavior subsetTappedBehavior;
	private Grid Grid;
	private BottomSheetControl BstConfirmDeletion;

	/// <summary>
	/// Fields are created before registration so each name resolves.
	/// </summary>
	[MemberNotNull("ContentContainer")]
	[MemberNotNull("StackLayout")]
	[MemberNotNull("subsetTappedBehavior")]
	[MemberNotNull("Grid")]
	[MemberNotNull("BstConfirmDeletion")]
	void InitializeComponent()
	{
		ContentContainer = new Grid();
		StackLayout = new StackLayout();
		subsetTappedBehavior = new LayoutItemTappedBehavior();
		Grid = new Grid();
		BstConfirmDeletion = new BottomSheetControl();

		var rootGrid = new Grid();
		var scrollView = new ScrollView();

		var nameScope = Microsoft.Maui.Controls.Internals.NameScope.GetNameScope(this) ?? new Microsoft.Maui.Controls.Internals.NameScope();
		Microsoft.Maui.Controls.Internals.NameScope.SetNameScope(this, nameScope);
		nameScope.RegisterName("ContentContainer", ContentContainer);
		ContentContainer.StyleId ??= "ContentContainer";
		nameScope.RegisterName("StackLayout", StackLayout);
		StackLayout.StyleId ??= "StackLayout";
		nameScope.RegisterName("subsetTappedBehavior", subsetTappedBehavior);
		nameScope.RegisterName("Grid", Grid);
		Grid.StyleId ??= "Grid";
		nameScope.RegisterName("BstConfirmDeletion", BstConfirmDeletion);
		BstConfirmDeletion.StyleId ??= "BstConfirmDeletion";

		Shell.SetTabBarIsVisible(this, false);
		SetDynamicResource(BaseContentPage.StatusBarColorProperty, "Primary-600");
		SetValue(BaseContentPage.IsDarkStatusBarProperty, true);
		SetBinding(Page.TitleProperty, TranslateBinding("paying_paymentfile"));

		var infoToolbarItem = new ToolbarItem
		{
			IconImageSource = ImageSource.FromFile("icon_info_white")
		};
		infoToolbarItem.SetBinding(MenuItem.CommandProperty, new Binding("GoToPaymentFileDetailInfoCommand"));
		infoToolbarItem.SetBinding(SemanticProperties.DescriptionProperty, TranslateBinding("accessibility_paymentfiles_header_info"));
		ToolbarItems.Add(infoToolbarItem);

		ContentContainer.SetValue(VisualElement.BackgroundColorProperty, GetStaticResource("Grey"));
		ContentContainer.RowSpacing = 0;
		ContentContainer.RowDefinitions.Add(new RowDefinition(GridLength.Auto));
		ContentContainer.RowDefinitions.Add(new RowDefinition(GridLength.Auto));
		ContentContainer.RowDefinitions.Add(new RowDefinition(GridLength.Auto));
		ContentContainer.RowDefinitions.Add(new RowDefinition(GridLength.Auto));
		ContentContainer.RowDefinitions.Add(new RowDefinition(GridLength.Star));
		ContentContainer.RowDefinitions.Add(new RowDefinition(GridLength.Auto));

		var deletingSpinner = new Spinner
		{
			HorizontalOptions = LayoutOptions.Center,
			VerticalOptions = LayoutOptions.Center
		};
		Microsoft.Maui.Controls.Grid.SetRow(deletingSpinner, 0);
		Microsoft.Maui.Controls.Grid.SetRowSpan(deletingSpinner, 4);
		deletingSpinner.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsDeleting"));
		ContentContainer.Children.Add(deletingSpinner);

		var messageControl = new MessageControl
		{
			Margin = new Thickness(16)
		};
		Microsoft.Maui.Controls.Grid.SetRow(messageControl, 0);
		ContentContainer.Children.Add(messageControl);

		var validationsContainer = new StackLayout
		{
			Margin = new Thickness(0, 0, 0, 16),
			Spacing = 0
		};
		validationsContainer.SetBinding(VisualElement.IsVisibleProperty, new Binding("PaymentFile.Validations", converter: GetStaticResource("HasItemsConverter") as IValueConverter));
		Microsoft.Maui.Controls.Grid.SetRow(validationsContainer, 1);
		validationsContainer.SetValue(VisualElement.BackgroundColorProperty, GetStaticResource("White"));

		var statusLabel = new Label
		{
			FontSize = 18,
			Margin = new Thickness(16)
		};
		statusLabel.SetBinding(Label.TextProperty, new Binding("StatusDescription"));
		statusLabel.SetValue(Label.FontFamilyProperty, GetStaticResource("Mulish-700"));
		statusLabel.SetValue(Label.TextColorProperty, GetStaticResource("Neutral-900"));
		validationsContainer.Children.Add(statusLabel);

		var validationsFileNameLabel = new Label
		{
			FontSize = 15,
			Margin = new Thickness(16, 0)
		};
		validationsFileNameLabel.SetBinding(Label.TextProperty, new Binding("PaymentFileManager.SelectedPaymentFile.Item.Name"));
		validationsFileNameLabel.SetValue(Label.FontFamilyProperty, GetStaticResource("Mulish-700"));
		validationsFileNameLabel.SetValue(Label.TextColorProperty, GetStaticResource("Neutral-900"));
		validationsContainer.Children.Add(validationsFileNameLabel);

		var validationsList = new StackLayout
		{
			Spacing = 12,
			Margin = new Thickness(16)
		};
		validationsList.SetBinding(BindableLayout.ItemsSourceProperty, new Binding("PaymentFile.Validations"));
		validationsList.SetValue(BindableLayout.ItemTemplateProperty, GetStaticResource("PaymentFileValidationTemplate"));
		validationsContainer.Children.Add(validationsList);

		var validationsRule = new RuleControl();
		validationsRule.SetValue(VisualElement.BackgroundColorProperty, GetStaticResource("Neutral-200"));
		validationsContainer.Children.Add(validationsRule);
		ContentContainer.Children.Add(validationsContainer);

		Microsoft.Maui.Controls.Grid.SetRow(StackLayout, 2);
		StackLayout.Spacing = 0;
		StackLayout.SetValue(VisualElement.BackgroundColorProperty, GetStaticResource("White"));
		AutomationProperties.SetIsInAccessibleTree(StackLayout, true);

		var headerRule = new RuleControl();
		headerRule.SetValue(VisualElement.BackgroundColorProperty, GetStaticResource("Neutral-200"));
		StackLayout.Children.Add(headerRule);

		var headerGrid = new Grid
		{
			Padding = new Thickness(16, 8, 16, 0),
			RowSpacing = 0,
			ColumnSpacing = 0
		};
		headerGrid.RowDefinitions.Add(new RowDefinition(GridLength.Auto));
		headerGrid.RowDefinitions.Add(new RowDefinition(GridLength.Auto));
		headerGrid.RowDefinitions.Add(new RowDefinition(GridLength.Auto));
		headerGrid.ColumnDefinitions.Add(new ColumnDefinition(GridLength.Star));
		headerGrid.ColumnDefinitions.Add(new ColumnDefinition(GridLength.Auto));

		var fileNameLabel = new Label
		{
			FontSize = 18
		};
		Microsoft.Maui.Controls.Grid.SetRow(fileNameLabel, 0);
		Microsoft.Maui.Controls.Grid.SetColumn(fileNameLabel, 0);
		fileNameLabel.SetBinding(Label.TextProperty, new Binding("PaymentFileManager.SelectedPaymentFile.Item.Name"));
		fileNameLabel.SetValue(Label.FontFamilyProperty, GetStaticResource("Mulish-700"));
		fileNameLabel.SetValue(Label.TextColorProperty, GetStaticResource("Neutral-900"));
		headerGrid.Children.Add(fileNameLabel);

		var deleteIconButton = new ContentView
		{
			Margin = new Thickness(2, 0, 0, 0),
			Padding = new Thickness(8, 4, 0, 4)
		};
		deleteIconButton.SetBinding(VisualElement.IsVisibleProperty, new Binding("PaymentFileManager.SelectedPaymentFile.Item.IsRemovable"));
		Microsoft.Maui.Controls.Grid.SetRow(deleteIconButton, 0);
		Microsoft.Maui.Controls.Grid.SetColumn(deleteIconButton, 1);
		AutomationProperties.SetIsInAccessibleTree(deleteIconButton, true);
		deleteIconButton.SetBinding(SemanticProperties.HintProperty, TranslateBinding("accessibility_double_tap"));

		var deleteTapGesture = new TapGestureRecognizer();
		deleteTapGesture.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("DeleteCommand"));
		deleteTapGesture.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("PaymentFile.HashedId"));
		deleteIconButton.GestureRecognizers.Add(deleteTapGesture);

		var deleteDescription = new MultiBinding
		{
			Converter = GetStaticResource("StringConcatenateMultiValueConverter") as IMultiValueConverter,
			Bindings =
			{
				new Binding("PaymentFileManager.SelectedPaymentFile.Item.Name"),
				new Binding(".", source: AppResources.accessibility_delete)
			}
		};
		deleteIconButton.SetBinding(SemanticProperties.DescriptionProperty, deleteDescription);

		var trashImage = new TintedImage
		{
			Source = ImageSource.FromFile("icon_trash"),
			WidthRequest = 20,
			HeightRequest = 20
		};
		trashImage.SetValue(TintedImage.TintColorProperty, GetStaticResource("Error-600"));
		deleteIconButton.Content = trashImage;
		headerGrid.Children.Add(deleteIconButton);

		var fileStatusLabel = new Label
		{
			FontSize = 14
		};
		Microsoft.Maui.Controls.Grid.SetRow(fileStatusLabel, 1);
		Microsoft.Maui.Controls.Grid.SetColumn(fileStatusLabel, 0);
		fileStatusLabel.SetBinding(Label.TextProperty, new Binding("PaymentFileManager.SelectedPaymentFile.StatusDescription"));
		fileStatusLabel.SetValue(Label.FontFamilyProperty, GetStaticResource("Mulish-600"));
		fileStatusLabel.SetValue(Label.TextColorProperty, GetStaticResource("Neutral-700"));
		headerGrid.Children.Add(fileStatusLabel);

		var fileDateLabel = new Label
		{
			FontSize = 14
		};
		Microsoft.Maui.Controls.Grid.SetRow(fileDateLabel, 2);
		Microsoft.Maui.Controls.Grid.SetColumn(fileDateLabel, 0);
		fileDateLabel.SetBinding(Label.TextProperty, new Binding("PaymentFileManager.SelectedPaymentFile.DateDescription"));
		fileDateLabel.SetValue(Label.FontFamilyProperty, GetStaticResource("Mulish-600"));
		fileDateLabel.SetValue(Label.TextColorProperty, GetStaticResource("Neutral-700"));
		headerGrid.Children.Add(fileDateLabel);
		StackLayout.Children.Add(headerGrid);

		var subsetsList = new StackLayout
		{
			Spacing = 12,
			Padding = new Thickness(16, 12, 16, 0)
		};
		subsetsList.SetBinding(VisualElement.IsVisibleProperty, new Binding("PaymentFile.Subsets", converter: GetStaticResource("HasItemsConverter") as IValueConverter));
		subsetsList.SetBinding(BindableLayout.ItemsSourceProperty, new Binding("PaymentFileSubsets"));
		subsetsList.SetValue(BindableLayout.ItemTemplateProperty, GetStaticResource("PaymentFileSubsetListTemplate"));
		subsetTappedBehavior.SetBinding(LayoutItemTappedBehavior.CommandProperty, new Binding("GoToPaymentFileSubsetDetailCommand"));
		subsetsList.Behaviors.Add(subsetTappedBehavior);
		StackLayout.Children.Add(subsetsList);

		var subsetsRule = new RuleControl
		{
			Margin = new Thickness(0, 16, 0, 0)
		};
		subsetsRule.SetValue(VisualElement.BackgroundColorProperty, GetStaticResource("Neutral-200"));
		StackLayout.Children.Add(subsetsRule);
		ContentContainer.Children.Add(StackLayout);

		var signingContainer = new StackLayout
		{
			Spacing = 0,
			Padding = new Thickness(0, 0, 0, 16)
		};
		signingContainer.SetBinding(VisualElement.IsVisibleProperty, new Binding(
			"PaymentFileManager.SelectedPaymentFile.Item.SigningStatus",
			converter: GetStaticResource("EnumToBoolConverter") as IValueConverter,
			converterParameter: PaymentFileSigningStatus.CanSign));
		Microsoft.Maui.Controls.Grid.SetRow(signingContainer, 3);
		signingContainer.SetValue(VisualElement.BackgroundColorProperty, GetStaticResource("White"));

		var signingRule = new RuleControl
		{
			Margin = new Thickness(0, 0, 0, 4)
		};
		signingRule.SetValue(VisualElement.BackgroundColorProperty, GetStaticResource("Neutral-200"));
		signingContainer.Children.Add(signingRule);

		Grid.Margin = new Thickness(0, 12, 0, 6);
		Grid.RowSpacing = 0;
		Grid.ColumnSpacing = 4;
		Grid.HorizontalOptions = LayoutOptions.CenterAndExpand;
		AutomationProperties.SetIsInAccessibleTree(Grid, true);
		Grid.ColumnDefinitions.Add(new ColumnDefinition(GridLength.Auto));
		Grid.ColumnDefinitions.Add(new ColumnDefinition(GridLength.Auto));

		var totalLabel = new Label
		{
			FontSize = 18,
			HorizontalTextAlignment = TextAlignment.Center
		};
		Microsoft.Maui.Controls.Grid.SetColumn(totalLabel, 0);
		totalLabel.SetBinding(Label.TextProperty, TranslateBinding("paymentfiles_list_total"));
		totalLabel.SetValue(Label.FontFamilyProperty, GetStaticResource("Mulish-400"));
		totalLabel.SetValue(Label.TextColorProperty, GetStaticResource("Neutral-900"));
		Grid.Children.Add(totalLabel);

		var totalBadge = new Border
		{
			Padding = new Thickness(4, 0),
			StrokeShape = new RoundRectangle { CornerRadius = new CornerRadius(8) },
			HorizontalOptions = LayoutOptions.Center
		};
		Microsoft.Maui.Controls.Grid.SetColumn(totalBadge, 1);
		totalBadge.SetValue(VisualElement.BackgroundColorProperty, GetStaticResource("Error-100"));

		var totalAmountLabel = new Label
		{
			HorizontalTextAlignment = TextAlignment.Center,
			FontSize = 18
		};
		totalAmountLabel.SetBinding(Label.TextProperty, new Binding("PaymentFileManager.SignTransfersTotal"));
		totalAmountLabel.SetValue(Label.FontFamilyProperty, GetStaticResource("Mulish-700"));
		totalAmountLabel.SetValue(Label.TextColorProperty, GetStaticResource("Error-700"));
		totalBadge.Content = totalAmountLabel;
		Grid.Children.Add(totalBadge);
		signingContainer.Children.Add(Grid);

		var signButton = new BackgroundImageButton
		{
			HorizontalOptions = LayoutOptions.FillAndExpand,
			Margin = new Thickness(16, 8)
		};
		signButton.SetBinding(BackgroundImageButton.TextProperty, new Binding("SignTransfersButtonText"));
		signButton.SetBinding(BackgroundImageButton.IsLoadingProperty, new Binding("IsLoading"));
		signButton.SetBinding(BackgroundImageButton.CommandProperty, new Binding("SignCommand"));
		signingContainer.Children.Add(signButton);
		ContentContainer.Children.Add(signingContainer);

		var deleteContainer = new StackLayout
		{
			Spacing = 0,
			Orientation = StackOrientation.Vertical,
			Margin = new Thickness(0, 8, 0, 0)
		};
		Microsoft.Maui.Controls.Grid.SetRow(deleteContainer, 5);
		deleteContainer.SetBinding(VisualElement.IsVisibleProperty, new Binding("PaymentFile.Validations", converter: GetStaticResource("HasItemsConverter") as IValueConverter));
		deleteContainer.SetValue(VisualElement.BackgroundColorProperty, GetStaticResource("White"));

		var deleteRule = new RuleControl();
		deleteRule.SetValue(BoxView.ColorProperty, GetStaticResource("Neutral-200"));
		deleteContainer.Children.Add(deleteRule);

		var deleteButton = new BackgroundImageButton
		{
			HorizontalOptions = LayoutOptions.FillAndExpand,
			Margin = new Thickness(16, 8)
		};
		deleteButton.SetBinding(VisualElement.IsVisibleProperty, new Binding("PaymentFileManager.SelectedPaymentFile.Item.IsRemovable"));
		deleteButton.SetBinding(BackgroundImageButton.TextProperty, TranslateBinding("paymentfiles_delete"));
		deleteButton.SetBinding(BackgroundImageButton.IsLoadingProperty, new Binding("IsDeleting"));
		deleteButton.SetBinding(BackgroundImageButton.CommandProperty, new Binding("DeleteCommand"));
		deleteButton.SetBinding(BackgroundImageButton.CommandParameterProperty, new Binding("PaymentFile.HashedId"));
		deleteContainer.Children.Add(deleteButton);

		var cannotDeleteBorder = new Border
		{
			StrokeShape = new RoundRectangle { CornerRadius = new CornerRadius(8) },
			Margin = new Thickness(16, 8),
			Padding = new Thickness(12)
		};
		cannotDeleteBorder.SetBinding(VisualElement.IsVisibleProperty, new Binding("PaymentFileManager.SelectedPaymentFile.Item.IsRemovable", converter: GetStaticResource("BoolInvertConverter") as IValueConverter));
		cannotDeleteBorder.SetValue(VisualElement.BackgroundColorProperty, GetStaticResource("Secondary-200"));

		var cannotDeleteContent = new StackLayout
		{
			Orientation = StackOrientation.Horizontal,
			HorizontalOptions = LayoutOptions.FillAndExpand,
			Spacing = 12
		};

		var infoImage = new TintedImage
		{
			Source = ImageSource.FromFile("icon_info")
		};
		infoImage.SetValue(TintedImage.TintColorProperty, GetStaticResource("Secondary-600"));
		cannotDeleteContent.Children.Add(infoImage);

		var cannotDeleteLabel = new Label
		{
			FontSize = 14
		};
		cannotDeleteLabel.SetBinding(Label.TextProperty, TranslateBinding("paymentfiles_cannot_delete"));
		cannotDeleteLabel.SetValue(Label.FontFamilyProperty, GetStaticResource("Mulish-600"));
		cannotDeleteLabel.SetValue(Label.TextColorProperty, GetStaticResource("Neutral-700"));
		cannotDeleteContent.Children.Add(cannotDeleteLabel);

		cannotDeleteBorder.Content = cannotDeleteContent;
		deleteContainer.Children.Add(cannotDeleteBorder);
		ContentContainer.Children.Add(deleteContainer);

		scrollView.Content = ContentContainer;
		rootGrid.Children.Add(scrollView);

		BstConfirmDeletion.ContentHeight = 300;
		BstConfirmDeletion.SetValue(BottomSheetControl.SheetContentProperty, new ConfirmationControl());
		rootGrid.Children.Add(BstConfirmDeletion);

		Content = rootGrid;
	}

	/// <summary>
	/// Looks up the page's own resources first, then the application's, so a page-level key
	/// overrides an app-wide one; returns null when neither has it, which leaves the property unset
	/// or the converter null.
	/// </summary>
	object? GetStaticResource(string key)
	{
		if (Resources.TryGetValue(key, out var value))
			return value;
		if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out value))
			return value;
		return null;
	}

	/// <summary>
	/// Wraps the key in a translation binding, so the text follows the current language.
	/// </summary>
	static BindingBase TranslateBinding(string key) =>
		new TranslateExtension { Text = key }.ProvideValue(null!);
}
