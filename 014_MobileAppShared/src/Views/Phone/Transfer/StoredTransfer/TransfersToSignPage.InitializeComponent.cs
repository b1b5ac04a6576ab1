/*
 * Builds the transfers-to-sign page in code as a seven-row grid inside a pull-to-refresh view. The
 * rows hold a message, a select-all and delete bar shown for multiple items, the transfer list
 * with its empty state, a total, and a confirm button. A spinner spans all rows while deleting.
 * Two bottom sheets are layered over this grid in a root grid. Missing resource keys throw during
 * construction.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using LocalizationResourceManager.Maui;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Internals;
using Microsoft.Maui.Controls.Xaml;
using MobileApp.Shared.Localization;
using MobileApp.Shared.ViewControls.BottomSheet;
using MobileApp.Shared.ViewControls.Common;
using MobileApp.Shared.ViewControls.Common.BottomSheet;
using MobileApp.Shared.ViewControls.Transfer;

namespace MobileApp.Shared.Views.Phone.Transfer.StoredTransfer;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class TransfersToSignPage : BaseContentPage
{
	private Grid ContentContainer;
	/// <summary>
	/// A bottom sheet holding a ConfirmationControl, with content height 320.
	/// </summary>
	private BottomSheetControl BstConfirmDeletion;
	/// <summary>
	/// A bottom sheet holding a BeneficiaryVerificationWarningControl, with content height 540.
	/// </summary>
	private BottomSheetControl BstBeneficiaryVerificationWarning;

	/// <summary>
	/// Builds the page in code. The three MemberNotNull fields are assigned near the end, and each
	/// is also registered in the page's name scope so it can be found by name.
	/// </summary>
	[MemberNotNull("ContentContainer")]
	[MemberNotNull("BstConfirmDeletion")]
	[MemberNotNull("BstBeneficiaryVerificationWarning")]
	private void InitializeComponent()
	{
		Shell.SetTabBarIsVisible(this, false);
		SetDynamicResource(StatusBarColorProperty, "Primary-600");
		SetValue(IsDarkStatusBarProperty, true);
		SetBinding(TitleProperty, Translate("paying_transfers_to_sign_title"));

		var messageControl = new MessageControl { Margin = new Thickness(16) };
		Grid.SetRow(messageControl, 0);

		var selectAllImage = new TintedImage();
		selectAllImage.SetBinding(Image.SourceProperty, new Binding("IsAnyItemSelected", converter: (IValueConverter)FindStaticResource("IsSelectedToRadioButtonImageSourceConverter")));
		selectAllImage.SetDynamicResource(TintedImage.TintColorProperty, "Primary-600");
		AutomationProperties.SetIsInAccessibleTree(selectAllImage, true);
		selectAllImage.SetBinding(SemanticProperties.HintProperty, Translate("accessibility_double_tap"));
		selectAllImage.SetBinding(SemanticProperties.DescriptionProperty, new MultiBinding
		{
			Converter = (IMultiValueConverter)FindStaticResource("StringConcatenateMultiValueConverter"),
			Bindings =
			{
				new Binding("IsAnyItemSelected", converter: (IValueConverter)FindStaticResource("IsSelectedToAccessibilityDescriptionConverter")),
				new Binding("AccessibilitySelectedTransfersText"),
			},
		});
		selectAllImage.GestureRecognizers.Add(CreateTapGesture("ToggleSelectionAllCommand"));

		var selectedTransfersLabel = new Label();
		selectedTransfersLabel.SetValue(Label.FontFamilyProperty, FindStaticResource("Mulish-700"));
		selectedTransfersLabel.SetValue(Label.FontSizeProperty, 15d);
		selectedTransfersLabel.SetBinding(Label.TextProperty, "SelectedTransfersText");
		selectedTransfersLabel.SetValue(Label.TextColorProperty, FindStaticResource("Neutral-900"));
		AutomationProperties.SetIsInAccessibleTree(selectedTransfersLabel, true);
		selectedTransfersLabel.SetBinding(SemanticProperties.DescriptionProperty, "AccessibilitySelectedTransfersText");
		selectedTransfersLabel.GestureRecognizers.Add(CreateTapGesture("ToggleSelectionAllCommand"));

		var deleteImage = new TintedImage
		{
			HorizontalOptions = LayoutOptions.EndAndExpand,
			Source = ImageSource.FromFile("icon_trash"),
			WidthRequest = 20d,
			HeightRequest = 20d,
		};
		deleteImage.SetBinding(VisualElement.IsVisibleProperty, "IsAnyItemSelected");
		deleteImage.SetValue(TintedImage.TintColorProperty, FindStaticResource("Error-600"));
		AutomationProperties.SetIsInAccessibleTree(deleteImage, true);
		deleteImage.SetBinding(SemanticProperties.HintProperty, Translate("accessibility_double_tap"));
		deleteImage.SetBinding(SemanticProperties.DescriptionProperty, new MultiBinding
		{
			Converter = (IMultiValueConverter)FindStaticResource("StringConcatenateMultiValueConverter"),
			Bindings =
			{
				new Binding("AccessibilitySelectedTransfersText"),
				new Binding(".", source: AppResources.accessibility_delete),
			},
		});
		deleteImage.GestureRecognizers.Add(CreateTapGesture("DeleteMultipleCommand"));

		var deleteDisabledImage = new TintedImage
		{
			HorizontalOptions = LayoutOptions.EndAndExpand,
			Source = ImageSource.FromFile("icon_trash"),
			WidthRequest = 20d,
			HeightRequest = 20d,
		};
		deleteDisabledImage.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsAnyItemSelected", converter: (IValueConverter)FindStaticResource("BoolInvertConverter")));
		deleteDisabledImage.SetValue(TintedImage.TintColorProperty, FindStaticResource("Neutral-500"));

		var selectionBar = new StackLayout
		{
			Orientation = StackOrientation.Horizontal,
			HorizontalOptions = LayoutOptions.FillAndExpand,
			Margin = new Thickness(16),
			Spacing = 10d,
		};
		Grid.SetRow(selectionBar, 1);
		selectionBar.SetBinding(VisualElement.IsVisibleProperty, new Binding("Items", converter: (IValueConverter)FindStaticResource("HasMultipleItemsConverter")));
		selectionBar.Children.Add(selectAllImage);
		selectionBar.Children.Add(selectedTransfersLabel);
		selectionBar.Children.Add(deleteImage);
		selectionBar.Children.Add(deleteDisabledImage);

		var topRule = new RuleControl();
		Grid.SetRow(topRule, 2);
		topRule.SetBinding(VisualElement.IsVisibleProperty, new Binding("Items", converter: (IValueConverter)FindStaticResource("HasMultipleItemsConverter")));
		topRule.SetValue(BoxView.ColorProperty, FindStaticResource("Neutral-200"));

		var emptyState = new EmptyState();
		emptyState.SetBinding(EmptyState.IsFetchingProperty, new Binding("StoredTransferManager.Initialized", converter: (IValueConverter)FindStaticResource("BoolInvertConverter")));
		emptyState.SetDynamicResource(EmptyState.IconSourceProperty, "IconArrowDoubleUpGradient");
		emptyState.SetBinding(EmptyState.MessageProperty, Translate("empty_state_stored_transfers"));

		var transfersList = new CollectionView
		{
			SelectionMode = SelectionMode.Single,
			EmptyView = emptyState,
		};
		Grid.SetRow(transfersList, 3);
		transfersList.SetBinding(ItemsView.ItemsSourceProperty, new Binding("Items") { TargetNullValue = FindStaticResource("EmptyArray") });
		transfersList.SetValue(ItemsView.ItemTemplateProperty, FindStaticResource("StoredTransferToSignDataTemplate"));

		var bottomRule = new RuleControl();
		Grid.SetRow(bottomRule, 4);
		bottomRule.SetBinding(VisualElement.IsVisibleProperty, new Binding("Items", converter: (IValueConverter)FindStaticResource("HasItemsConverter")));
		bottomRule.SetValue(BoxView.ColorProperty, FindStaticResource("Neutral-200"));

		var totalLabelSpan = new Span();
		totalLabelSpan.SetBinding(Span.TextProperty, Translate("stored_transfers_list_total"));
		totalLabelSpan.SetValue(Span.TextColorProperty, FindStaticResource("Neutral-900"));
		totalLabelSpan.SetValue(Span.FontSizeProperty, 18d);
		totalLabelSpan.SetValue(Span.FontFamilyProperty, FindStaticResource("Mulish-400"));

		var totalValueSpan = new Span();
		totalValueSpan.SetBinding(Span.TextProperty, "TotalDescription");
		totalValueSpan.SetValue(Span.TextColorProperty, FindStaticResource("Neutral-900"));
		totalValueSpan.SetValue(Span.FontSizeProperty, 18d);
		totalValueSpan.SetValue(Span.FontFamilyProperty, FindStaticResource("Mulish-700"));

		var formattedTotal = new FormattedString();
		formattedTotal.Spans.Add(totalLabelSpan);
		formattedTotal.Spans.Add(totalValueSpan);

		var totalLabel = new Label
		{
			HorizontalOptions = LayoutOptions.CenterAndExpand,
			HorizontalTextAlignment = TextAlignment.Center,
			Margin = new Thickness(16, 12, 16, 4),
			FormattedText = formattedTotal,
		};
		Grid.SetRow(totalLabel, 5);
		totalLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("Items", converter: (IValueConverter)FindStaticResource("HasItemsConverter")));

		var confirmButton = new BackgroundImageButton
		{
			Margin = new Thickness(16, 8),
			HorizontalOptions = LayoutOptions.Fill,
		};
		Grid.SetRow(confirmButton, 6);
		confirmButton.SetBinding(VisualElement.IsVisibleProperty, new Binding("Items", converter: (IValueConverter)FindStaticResource("HasItemsConverter")));
		confirmButton.SetBinding(BackgroundImageButton.TextProperty, "ConfirmButtonText");
		confirmButton.SetBinding(BackgroundImageButton.CommandProperty, "ConfirmCommand");
		confirmButton.SetBinding(SemanticProperties.HintProperty, Translate("accessibility_double_tap"));
		confirmButton.SetBinding(BackgroundImageButton.IsLoadingProperty, new MultiBinding
		{
			Converter = (IMultiValueConverter)FindStaticResource("AllTrueConverter"),
			Bindings =
			{
				new Binding("IsLoading"),
				new Binding("IsDeleting", converter: (IValueConverter)FindStaticResource("BoolInvertConverter")),
			},
		});

		var spinner = new Spinner
		{
			HorizontalOptions = LayoutOptions.Center,
			VerticalOptions = LayoutOptions.Center,
		};
		Grid.SetRow(spinner, 0);
		Grid.SetRowSpan(spinner, 7);
		spinner.SetBinding(VisualElement.IsVisibleProperty, "IsDeleting");

		var contentGrid = new Grid
		{
			RowSpacing = 0d,
			RowDefinitions =
			{
				new RowDefinition(GridLength.Auto),
				new RowDefinition(GridLength.Auto),
				new RowDefinition(GridLength.Auto),
				new RowDefinition(GridLength.Star),
				new RowDefinition(GridLength.Auto),
				new RowDefinition(GridLength.Auto),
				new RowDefinition(GridLength.Auto),
			},
		};
		contentGrid.Children.Add(messageControl);
		contentGrid.Children.Add(selectionBar);
		contentGrid.Children.Add(topRule);
		contentGrid.Children.Add(transfersList);
		contentGrid.Children.Add(bottomRule);
		contentGrid.Children.Add(totalLabel);
		contentGrid.Children.Add(confirmButton);
		contentGrid.Children.Add(spinner);

		var refreshView = new RefreshView { Content = contentGrid };
		refreshView.SetBinding(RefreshView.IsRefreshingProperty, "IsRefreshing");
		refreshView.SetDynamicResource(RefreshView.RefreshColorProperty, "Primary-600");
		refreshView.SetBinding(RefreshView.CommandProperty, "RefreshCommand");

		var confirmDeletionSheet = new BottomSheetControl { ContentHeight = 320d };
		confirmDeletionSheet.SetValue(BottomSheetControl.SheetContentProperty, new ConfirmationControl());

		var beneficiaryWarningSheet = new BottomSheetControl { ContentHeight = 540d };
		beneficiaryWarningSheet.SetValue(BottomSheetControl.SheetContentProperty, new BeneficiaryVerificationWarningControl());

		var rootGrid = new Grid();
		rootGrid.Children.Add(refreshView);
		rootGrid.Children.Add(confirmDeletionSheet);
		rootGrid.Children.Add(beneficiaryWarningSheet);

		var nameScope = NameScope.GetNameScope(this) ?? new NameScope();
		NameScope.SetNameScope(this, nameScope);
		nameScope.RegisterName("ContentContainer", contentGrid);
		contentGrid.StyleId ??= "ContentContainer";
		nameScope.RegisterName("BstConfirmDeletion", confirmDeletionSheet);
		confirmDeletionSheet.StyleId ??= "BstConfirmDeletion";
		nameScope.RegisterName("BstBeneficiaryVerificationWarning", beneficiaryWarningSheet);
		beneficiaryWarningSheet.StyleId ??= "BstBeneficiaryVerificationWarning";

		ContentContainer = contentGrid;
		BstConfirmDeletion = confirmDeletionSheet;
		BstBeneficiaryVerificationWarning = beneficiaryWarningSheet;

		Content = rootGrid;
	}

	private object FindStaticResource(string key)
	{
		// Page-level resources are checked before application resources, so a page key hides an
		// application key with the same name.
		if (Resources.TryGetValue(key, out var value))
		{
			return value;
		}

		// Application.Current is checked for null, so with no current application the lookup falls
		// through to the exception.
		if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out value))
		{
			return value;
		}

		// A missing key fails while the page is being built, not when it is later drawn.
		throw new KeyNotFoundException($"Resource '{key}' not found.");
	}

	private static BindingBase Translate(string key)
	{
		// The null-forgiving operator only silences the nullable warning; null is still passed as
		// the service provider.
		return new TranslateExtension { Text = key }.ProvideValue(null!);
	}

	/// <summary>
	/// The command path is resolved against the gesture's binding context.
	/// </summary>
	private static TapGestureRecognizer CreateTapGesture(string commandPath)
	{
		var tapGesture = new TapGestureRecognizer();
		tapGesture.SetBinding(TapGestureRecognizer.CommandProperty, commandPath);
		return tapGesture;
	}
}
