/*
 * Builds the phone transaction search page in code: a header with search text, period and advanced
 * rows, a hint, a spinner, and a results list with an empty state, with three bottom sheets
 * layered above it. Every binding resolves against TransactionSearchViewModel.Instance.
 */
using LocalizationResourceManager.Maui;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Shapes;
using Microsoft.Maui.Controls.Xaml;
using MobileApp.Shared.Localization;
using MobileApp.Shared.ViewControls.BankAccount.BottomSheet;
using MobileApp.Shared.ViewControls.BottomSheet;
using MobileApp.Shared.ViewControls.Common;
using MobileApp.Shared.ViewControls.TransactionSearch.BottomSheet;
using MobileApp.Shared.ViewModels.Accounts.Details.TransactionSearch;

namespace MobileApp.Shared.Views.Phone.Accounts.Details.TransactionSearch;

public partial class TransactionSearchPage : BaseContentPage
{
    public TransactionSearchPage()
    {
        this.InitializeComponent();
    }

    protected override void OnAppearing()
    {
        // Set on every appearance, so the page always binds to the shared singleton.
        BindingContext = TransactionSearchViewModel.Instance;
        base.OnAppearing();
        RefreshTheme();
    }

    private void InitializeComponent()
    {
        this.SetDynamicResource(BaseContentPage.StatusBarColorProperty, "Primary-600");
        SetValue(BaseContentPage.IsDarkStatusBarProperty, true);
        SetBinding(Page.TitleProperty, Translate("general_search"));

        var closeItem = new ToolbarItem
        {
            IconImageSource = ImageSource.FromFile("icon_nav_close_white")
        };
        closeItem.SetBinding(MenuItem.CommandProperty, "CloseCommand");
        closeItem.SetBinding(SemanticProperties.DescriptionProperty, Translate("accessibility_close"));
        closeItem.SetBinding(SemanticProperties.HintProperty, Translate("accessibility_double_tap"));
        ToolbarItems.Add(closeItem);

        var contentContainer = new Grid
        {
            RowSpacing = 0,
            RowDefinitions =
            {
                new RowDefinition { Height = GridLength.Auto },
                new RowDefinition { Height = GridLength.Auto },
                new RowDefinition { Height = GridLength.Star }
            }
        };

        // Search header
        var header = new ContentView { Padding = new Thickness(16, 8, 16, 12) };
        Grid.SetRow(header, 0);
        header.SetDynamicResource(VisualElement.BackgroundColorProperty, "Primary-600");

        var searchFields = new StackLayout { Orientation = StackOrientation.Vertical, Spacing = 0 };

        var searchBox = new ExtendedContentView();
        searchBox.SetValue(ExtendedContentView.CornerRadiusProperty, new CornerRadius(8, 8, 0, 0));
        searchBox.SetValue(ExtendedContentView.BorderColorProperty, GetStaticResource("Neutral-200"));
        searchBox.SetValue(ExtendedContentView.BorderThicknessProperty, new Thickness(1));
        searchBox.SetValue(ExtendedContentView.ContentBackgroundColorProperty, GetStaticResource("White"));
        searchBox.SetBinding(SemanticProperties.DescriptionProperty, Translate("accessibility_transaction_search"));
        searchBox.SetBinding(SemanticProperties.HintProperty, Translate("accessibility_double_tap_to_edit"));

        var searchBoxLayout = new StackLayout { Orientation = StackOrientation.Horizontal };

        var searchIcon = new TintedImage
        {
            Source = ImageSource.FromFile("icon_search"),
            Margin = new Thickness(12),
            VerticalOptions = LayoutOptions.Center
        };
        searchIcon.SetValue(TintedImage.TintColorProperty, GetStaticResource("Neutral-500"));
        var searchTap = new TapGestureRecognizer();
        searchTap.SetBinding(TapGestureRecognizer.CommandProperty, "SearchCommand");
        searchIcon.GestureRecognizers.Add(searchTap);
        searchBoxLayout.Children.Add(searchIcon);

        var entry = new ExtendedEntry
        {
            Style = (Style)GetStaticResource("EntryStyle"),
            VerticalOptions = LayoutOptions.Center,
            HorizontalOptions = LayoutOptions.FillAndExpand
        };
        entry.TextChanged += OnTextChanged;
        entry.MaxLength = 255;
        entry.SetValue(ExtendedEntry.PaddingProperty, new Thickness(0, 0, 8, 0));
        entry.SetBinding(ExtendedEntry.PlaceholderProperty, Translate("search_placeholder"));
        entry.ClearButtonVisibility = ClearButtonVisibility.WhileEditing;
        entry.SetBinding(ExtendedEntry.TextProperty, "TransactionSearchManager.TransactionsFilterModel.Statement");
        entry.ReturnType = ReturnType.Search;
        entry.SetBinding(ExtendedEntry.ReturnCommandProperty, "SearchCommand");
        entry.SetValue(ExtendedEntry.HideKeyboardButtonProperty, true);
        searchBoxLayout.Children.Add(entry);

        searchBox.Content = searchBoxLayout;
        searchFields.Children.Add(searchBox);

        // Period selection
        var periodRow = new ExtendedContentView();
        periodRow.SetValue(ExtendedContentView.BorderColorProperty, GetStaticResource("Neutral-200"));
        periodRow.SetValue(ExtendedContentView.BorderThicknessProperty, new Thickness(1));
        periodRow.SetValue(ExtendedContentView.ContentBackgroundColorProperty, GetStaticResource("White"));
        periodRow.SetBinding(SemanticProperties.DescriptionProperty, new MultiBinding
        {
            Converter = (IMultiValueConverter)GetStaticResource("StringConcatenateMultiValueConverter"),
            Bindings =
            {
                new Binding("TransactionSearchManager.PeriodText"),
                new Binding(".", source: AppResources.accessibility_transaction_searchperiod_edit)
            }
        });
        var periodTap = new TapGestureRecognizer();
        periodTap.SetBinding(TapGestureRecognizer.CommandProperty, "OpenPeriodSettingsCommand");
        periodRow.GestureRecognizers.Add(periodTap);

        var periodLayout = new StackLayout { Orientation = StackOrientation.Horizontal };

        var periodIcon = new TintedImage
        {
            Source = ImageSource.FromFile("icon_calendar"),
            Margin = new Thickness(12),
            VerticalOptions = LayoutOptions.Center
        };
        periodIcon.SetValue(TintedImage.TintColorProperty, GetStaticResource("Neutral-500"));
        periodLayout.Children.Add(periodIcon);

        var periodLabel = new Label { FontSize = 14, VerticalOptions = LayoutOptions.Center };
        periodLabel.SetBinding(Label.TextProperty, "TransactionSearchManager.PeriodText");
        periodLabel.SetValue(Label.FontFamilyProperty, GetStaticResource("Mulish-600"));
        periodLabel.SetValue(Label.TextColorProperty, GetStaticResource("Neutral-900"));
        periodLayout.Children.Add(periodLabel);

        periodRow.Content = periodLayout;
        searchFields.Children.Add(periodRow);

        // Advanced search
        var advancedRow = new ExtendedContentView();
        advancedRow.SetValue(ExtendedContentView.CornerRadiusProperty, new CornerRadius(0, 0, 8, 8));
        advancedRow.SetValue(ExtendedContentView.BorderColorProperty, GetStaticResource("Neutral-200"));
        advancedRow.SetValue(ExtendedContentView.BorderThicknessProperty, new Thickness(1));
        advancedRow.SetValue(ExtendedContentView.ContentBackgroundColorProperty, GetStaticResource("White"));
        advancedRow.SetBinding(SemanticProperties.DescriptionProperty, new MultiBinding
        {
            Converter = (IMultiValueConverter)GetStaticResource("StringConcatenateMultiValueConverter"),
            Bindings =
            {
                new Binding("TransactionSearchManager.AdvancedText"),
                new Binding(".", source: AppResources.accessibility_transaction_searchadvanced_edit)
            }
        });
        var advancedTap = new TapGestureRecognizer();
        advancedTap.SetBinding(TapGestureRecognizer.CommandProperty, "OpenAdvancedSearchCommand");
        advancedRow.GestureRecognizers.Add(advancedTap);

        var advancedLayout = new StackLayout { Orientation = StackOrientation.Horizontal };

        var advancedIcon = new TintedImage
        {
            Source = ImageSource.FromFile("icon_coin_stack"),
            Margin = new Thickness(12),
            VerticalOptions = LayoutOptions.Center
        };
        advancedIcon.SetValue(TintedImage.TintColorProperty, GetStaticResource("Neutral-500"));
        advancedLayout.Children.Add(advancedIcon);

        var advancedLabel = new Label { FontSize = 14, VerticalOptions = LayoutOptions.Center };
        advancedLabel.SetBinding(Label.TextProperty, "TransactionSearchManager.AdvancedText");
        advancedLabel.SetValue(Label.FontFamilyProperty, GetStaticResource("Mulish-600"));
        advancedLabel.SetValue(Label.TextColorProperty, GetStaticResource("Neutral-900"));
        advancedLayout.Children.Add(advancedLabel);

        advancedRow.Content = advancedLayout;
        searchFields.Children.Add(advancedRow);

        header.Content = searchFields;
        contentContainer.Children.Add(header);

        // Hint shown before a search
        var searchHint = new Border
        {
            StrokeShape = new RoundRectangle { CornerRadius = new CornerRadius(8, 8, 8, 8) },
            Margin = new Thickness(16),
            Padding = new Thickness(12)
        };
        Grid.SetRow(searchHint, 1);
        searchHint.SetValue(Border.StrokeProperty, GetStaticResource("Neutral-200"));
        searchHint.SetBinding(VisualElement.IsVisibleProperty, new MultiBinding
        {
            Converter = (IMultiValueConverter)GetStaticResource("AllTrueConverter"),
            Bindings =
            {
                new Binding("TransactionSearchManager.TimelineItems", converter: (IValueConverter)GetStaticResource("HasNoValueConverter")),
                new Binding("TransactionSearchManager.IsSearching", converter: (IValueConverter)GetStaticResource("BoolInvertConverter"))
            }
        });

        var searchHintLayout = new StackLayout { Orientation = StackOrientation.Horizontal, Spacing = 12 };

        var searchHintIcon = new TintedImage
        {
            Source = ImageSource.FromFile("icon_search"),
            VerticalOptions = LayoutOptions.Center
        };
        searchHintIcon.SetValue(TintedImage.TintColorProperty, GetStaticResource("Neutral-500"));
        searchHintLayout.Children.Add(searchHintIcon);

        var searchHintLabel = new Label { FontSize = 14, HorizontalOptions = LayoutOptions.FillAndExpand };
        searchHintLabel.SetBinding(Label.TextProperty, Translate("transaction_search_hint"));
        searchHintLabel.SetValue(Label.FontFamilyProperty, GetStaticResource("Mulish-600"));
        searchHintLabel.SetValue(Label.TextColorProperty, GetStaticResource("Neutral-700"));
        searchHintLayout.Children.Add(searchHintLabel);

        searchHint.Content = searchHintLayout;
        contentContainer.Children.Add(searchHint);

        var spinner = new Spinner
        {
            HorizontalOptions = LayoutOptions.Center,
            VerticalOptions = LayoutOptions.Center
        };
        Grid.SetRow(spinner, 2);
        spinner.SetBinding(VisualElement.IsVisibleProperty, "TransactionSearchManager.IsSearching");
        contentContainer.Children.Add(spinner);

        // Search results
        var results = new Grid
        {
            HorizontalOptions = LayoutOptions.FillAndExpand,
            RowDefinitions =
            {
                new RowDefinition { Height = GridLength.Auto },
                new RowDefinition { Height = GridLength.Auto },
                new RowDefinition { Height = GridLength.Star }
            }
        };
        Grid.SetRow(results, 2);
        results.SetBinding(VisualElement.IsVisibleProperty, new Binding("TransactionSearchManager.TimelineItems", converter: (IValueConverter)GetStaticResource("HasValueConverter")));

        var message = new MessageControl { Margin = new Thickness(16) };
        Grid.SetRow(message, 0);
        results.Children.Add(message);

        var resultsHeader = new StackLayout
        {
            Orientation = StackOrientation.Vertical,
            HorizontalOptions = LayoutOptions.FillAndExpand,
            Margin = new Thickness(16),
            Spacing = 0
        };
        Grid.SetRow(resultsHeader, 1);
        resultsHeader.SetBinding(VisualElement.IsVisibleProperty, new Binding("TransactionSearchManager.TimelineItems", converter: (IValueConverter)GetStaticResource("HasItemsConverter")));
        AutomationProperties.SetIsInAccessibleTree(resultsHeader, true);
        resultsHeader.SetBinding(SemanticProperties.DescriptionProperty, "TransactionSearchManager.AccessibilitySearchResultsText");

        var resultsTitleRow = new StackLayout
        {
            Orientation = StackOrientation.Horizontal,
            HorizontalOptions = LayoutOptions.FillAndExpand,
            Spacing = 0
        };

        var resultsTitle = new Label
        {
            HorizontalOptions = LayoutOptions.FillAndExpand,
            VerticalOptions = LayoutOptions.Center,
            FontSize = 18
        };
        resultsTitle.SetValue(Label.FontFamilyProperty, GetStaticResource("Mulish-700"));
        resultsTitle.SetValue(Label.TextColorProperty, GetStaticResource("Neutral-900"));
        resultsTitle.SetBinding(Label.TextProperty, Translate("search_results"));
        resultsTitleRow.Children.Add(resultsTitle);

        var shareButton = new ImageButton
        {
            HorizontalOptions = LayoutOptions.End,
            VerticalOptions = LayoutOptions.Center,
            IsVisible = false,
            Source = ImageSource.FromFile("icon_account_share")
        };
        shareButton.SetBinding(ImageButton.CommandProperty, "ShareResultsCommand");
        resultsTitleRow.Children.Add(shareButton);

        resultsHeader.Children.Add(resultsTitleRow);

        var resultsCount = new Label { FontSize = 10 };
        resultsCount.SetValue(Label.FontFamilyProperty, GetStaticResource("Mulish-800"));
        resultsCount.SetValue(Label.TextColorProperty, GetStaticResource("Neutral-500"));
        resultsCount.SetBinding(Label.TextProperty, "TransactionSearchManager.SearchResultsText");
        resultsCount.TextTransform = TextTransform.Uppercase;
        resultsCount.HorizontalOptions = LayoutOptions.FillAndExpand;
        resultsHeader.Children.Add(resultsCount);

        results.Children.Add(resultsHeader);

        var timeline = new CollectionView();
        Grid.SetRow(timeline, 2);
        timeline.SetBinding(ItemsView.ItemsSourceProperty, new Binding("TransactionSearchManager.TimelineItems")
        {
            TargetNullValue = GetStaticResource("EmptyArray")
        });
        timeline.ItemTemplate = (DataTemplate)GetStaticResource("TimelineTemplateSelector");
        timeline.SetBinding(ItemsView.RemainingItemsThresholdProperty, "TransactionSearchManager.RemainingItemsThreshold");
        timeline.SetBinding(ItemsView.RemainingItemsThresholdReachedCommandProperty, "RemainingItemsThresholdReachedCommand");
        timeline.SetBinding(StructuredItemsView.FooterProperty, ".");
        timeline.FooterTemplate = (DataTemplate)GetStaticResource("ListSpacerDataTemplate");
        timeline.SetBinding(SelectableItemsView.SelectedItemProperty, "SelectedItem", BindingMode.TwoWay);
        timeline.SetBinding(SelectableItemsView.SelectionChangedCommandProperty, "SelectionChangedCommand");
        timeline.SelectionMode = SelectionMode.Single;
        results.Children.Add(timeline);

        var emptyState = new EmptyState();
        Grid.SetRow(emptyState, 2);
        emptyState.SetValue(EmptyState.IsFetchingProperty, false);
        emptyState.SetValue(EmptyState.IconSourceProperty, ImageSource.FromFile("icon_search"));
        emptyState.SetBinding(EmptyState.MessageProperty, Translate("transaction_search_empty"));
        emptyState.HorizontalOptions = LayoutOptions.FillAndExpand;
        emptyState.SetBinding(VisualElement.IsVisibleProperty, new MultiBinding
        {
            Converter = (IMultiValueConverter)GetStaticResource("AllTrueConverter"),
            Bindings =
            {
                new Binding("TransactionSearchManager.TimelineItems", converter: (IValueConverter)GetStaticResource("CollectionToVisibilityConverter")),
                new Binding("TransactionSearchManager.IsSearching", converter: (IValueConverter)GetStaticResource("BoolInvertConverter"))
            }
        });
        results.Children.Add(emptyState);

        contentContainer.Children.Add(results);

        var backdrop = new Rectangle
        {
            Opacity = 0,
            InputTransparent = true
        };
        Grid.SetRow(backdrop, 0);
        Grid.SetRowSpan(backdrop, 3);
        backdrop.SetValue(VisualElement.BackgroundColorProperty, GetStaticResource("Black"));
        contentContainer.Children.Add(backdrop);

        var root = new Grid();
        root.Children.Add(contentContainer);

        // Bottom sheets
        var periodSheet = new BottomSheetControl { ContentHeight = 740 };
        periodSheet.SetValue(BottomSheetControl.SheetContentProperty, new TransactionSearchPeriodControl());
        root.Children.Add(periodSheet);

        var advancedSheet = new BottomSheetControl { ContentHeight = 500 };
        advancedSheet.SetValue(BottomSheetControl.SheetContentProperty, new TransactionSearchAdvancedControl());
        root.Children.Add(advancedSheet);

        var detailSheet = new BottomSheetControl { ContentHeight = 600 };
        detailSheet.SetValue(BottomSheetControl.SheetContentProperty, new AccountDetailTransactionDetailControl());
        root.Children.Add(detailSheet);

        ContentContainer = contentContainer;
        Entry = entry;
        Backdrop = backdrop;
        BstTransactionSearchPeriod = periodSheet;
        BstTransactionSearchAdvanced = advancedSheet;
        BstTransactionDetail = detailSheet;

        Content = root;
    }

    private static object GetStaticResource(string key)
    {
        // Reads only the application-level resource dictionary.
        return Application.Current.Resources[key];
    }

    private static BindingBase Translate(string key)
    {
        // Runs the translate extension outside XAML by calling ProvideValue directly with no
        // service provider.
        return ((IMarkupExtension<BindingBase>)new TranslateExtension { Text = key }).ProvideValue(null);
    }
}
