using System.Collections.Generic;
using LocalizationResourceManager.Maui;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;
using MobileApp.Shared.ViewControls.Common;

namespace MobileApp.Shared.Views.Phone.Cards.Details.Actions
{
    public partial class CardLimitsPage : BaseContentPage
    {
        [System.CodeDom.Compiler.GeneratedCode("Microsoft.Maui.Controls.SourceGen", "1.0.0.0")]
        private void InitializeComponent()
        {
            this.SetDynamicResource(BaseContentPage.StatusBarColorProperty, "Primary-600");
            this.SetValue(BaseContentPage.IsDarkStatusBarProperty, true);
            this.SetBinding(Page.TitleProperty, Translate("card_detail_action_limits"));

            var scrollView = new ScrollView();

            var rootStack = new StackLayout();
            rootStack.SetValue(StackLayout.OrientationProperty, StackOrientation.Vertical);
            rootStack.SetValue(StackBase.SpacingProperty, 0d);
            rootStack.SetValue(Microsoft.Maui.Controls.Layout.PaddingProperty, new Thickness(16d));

            // Card header
            var headerGrid = new Grid();
            headerGrid.SetValue(View.MarginProperty, new Thickness(0d, 0d, 0d, 12d));
            headerGrid.SetValue(Grid.RowSpacingProperty, 0d);
            headerGrid.SetValue(Grid.ColumnSpacingProperty, 16d);
            headerGrid.SetValue(AutomationProperties.IsInAccessibleTreeProperty, true);
            headerGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            headerGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            headerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            headerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

            var headerDescription = new MultiBinding
            {
                Converter = (IMultiValueConverter)FindResource("StringConcatenateMultiValueConverter"),
            };
            headerDescription.Bindings.Add(new Binding("CardType", converter: (IValueConverter)FindResource("CardTypeConverter")));
            headerDescription.Bindings.Add(new Binding("AccountNumber", converter: (IValueConverter)FindResource("KaartPanToStringConverter")));
            headerGrid.SetBinding(SemanticProperties.DescriptionProperty, headerDescription);

            var cardIcon = new TintedImage();
            cardIcon.SetValue(Grid.RowProperty, 0);
            cardIcon.SetValue(Grid.RowSpanProperty, 2);
            cardIcon.SetValue(Grid.ColumnProperty, 0);
            cardIcon.SetValue(View.VerticalOptionsProperty, LayoutOptions.Center);
            cardIcon.SetValue(Image.SourceProperty, ImageSource.FromFile("icon_account_cards"));
            cardIcon.SetDynamicResource(TintedImage.TintColorProperty, "Primary-600");
            headerGrid.Children.Add(cardIcon);

            var cardTypeLabel = new Label();
            cardTypeLabel.SetBinding(Label.TextProperty, new Binding("CardType", converter: (IValueConverter)FindResource("CardTypeConverter")));
            cardTypeLabel.SetValue(Grid.RowProperty, 0);
            cardTypeLabel.SetValue(Grid.ColumnProperty, 1);
            cardTypeLabel.SetValue(Label.FontFamilyProperty, FindResource("Mulish-700"));
            cardTypeLabel.SetValue(Label.FontAttributesProperty, FontAttributes.Bold);
            cardTypeLabel.SetValue(Label.FontSizeProperty, 10d);
            cardTypeLabel.SetValue(Label.TextTransformProperty, TextTransform.Uppercase);
            cardTypeLabel.SetValue(Label.TextColorProperty, FindResource("Neutral-900"));
            headerGrid.Children.Add(cardTypeLabel);

            var cardNumberLabel = new Label();
            cardNumberLabel.SetBinding(Label.TextProperty, new Binding("CardManager.SelectedCard", converter: (IValueConverter)FindResource("CardNumberMaskConverter")));
            cardNumberLabel.SetValue(Grid.RowProperty, 1);
            cardNumberLabel.SetValue(Grid.ColumnProperty, 1);
            cardNumberLabel.SetValue(Label.FontFamilyProperty, FindResource("Mulish-600"));
            cardNumberLabel.SetValue(Label.FontSizeProperty, 12d);
            cardNumberLabel.SetValue(Label.TextColorProperty, FindResource("Neutral-700"));
            headerGrid.Children.Add(cardNumberLabel);

            rootStack.Children.Add(headerGrid);

            var headerTopRule = new RuleControl();
            headerTopRule.SetValue(BoxView.ColorProperty, FindResource("Neutral-200"));
            headerTopRule.SetValue(View.MarginProperty, new Thickness(-16d, 0d));
            rootStack.Children.Add(headerTopRule);

            var headerSpacerRule = new RuleControl();
            headerSpacerRule.SetValue(BoxView.ColorProperty, FindResource("Grey"));
            headerSpacerRule.SetValue(VisualElement.HeightRequestProperty, 24d);
            headerSpacerRule.SetValue(View.MarginProperty, new Thickness(-16d, 0d));
            rootStack.Children.Add(headerSpacerRule);

            var headerBottomRule = new RuleControl();
            headerBottomRule.SetValue(BoxView.ColorProperty, FindResource("Neutral-200"));
            headerBottomRule.SetValue(View.MarginProperty, new Thickness(-16d, 0d, -16d, 12d));
            rootStack.Children.Add(headerBottomRule);

            // Withdrawal limits
            var withdrawalTitleLabel = new Label();
            withdrawalTitleLabel.SetBinding(Label.TextProperty, Translate("card_detail_action_limits_withdrawal"));
            withdrawalTitleLabel.SetValue(Label.TextColorProperty, FindResource("Neutral-900"));
            withdrawalTitleLabel.SetValue(Label.FontFamilyProperty, FindResource("Mulish-700"));
            withdrawalTitleLabel.SetValue(Label.FontSizeProperty, 18d);
            withdrawalTitleLabel.SetValue(Label.FontAttributesProperty, FontAttributes.Bold);
            withdrawalTitleLabel.SetBinding(SemanticProperties.HintProperty, Translate("card_detail_action_limits_withdrawal_info"));
            withdrawalTitleLabel.SetValue(View.MarginProperty, PlatformMargin(new Thickness(0d, 8d, 0d, 16d), new Thickness(0d, 0d, 0d, -24d)));
            rootStack.Children.Add(withdrawalTitleLabel);

            var dayLimitView = new ExtendedContentView();
            dayLimitView.SetValue(ExtendedContentView.CornerRadiusProperty, new CornerRadius(8d, 8d, 0d, 0d));
            dayLimitView.SetValue(ExtendedContentView.BorderThicknessProperty, new Thickness(1d, 1d, 1d, 0d));
            dayLimitView.SetValue(ExtendedContentView.BorderColorProperty, FindResource("Neutral-200"));
            dayLimitView.SetValue(ExtendedContentView.ContentBackgroundColorProperty, FindResource("White"));
            dayLimitView.SetValue(VisualElement.StyleProperty, FindResource("CollectionItem"));
            dayLimitView.SetValue(AutomationProperties.IsInAccessibleTreeProperty, false);

            var dayLimitStack = new StackLayout();
            dayLimitStack.SetValue(StackLayout.OrientationProperty, StackOrientation.Vertical);
            dayLimitStack.SetValue(StackBase.SpacingProperty, 4d);
            dayLimitStack.SetValue(View.MarginProperty, new Thickness(16d, 12d, 12d, 12d));
            dayLimitStack.SetValue(AutomationProperties.IsInAccessibleTreeProperty, true);
            dayLimitStack.SetBinding(SemanticProperties.DescriptionProperty, new Binding("AccessibleDayLimit"));

            var perDayLabel = new Label();
            perDayLabel.SetBinding(Label.TextProperty, Translate("card_detail_action_limits_per_day"));
            perDayLabel.SetValue(Label.TextColorProperty, FindResource("Neutral-700"));
            perDayLabel.SetValue(Label.FontFamilyProperty, FindResource("Mulish-700"));
            perDayLabel.SetValue(Label.FontSizeProperty, 14d);
            perDayLabel.SetValue(Label.FontAttributesProperty, FontAttributes.Bold);
            dayLimitStack.Children.Add(perDayLabel);

            var dayLimitLabel = new Label();
            dayLimitLabel.SetBinding(Label.TextProperty, new Binding("DayLimit"));
            dayLimitLabel.SetValue(Label.TextColorProperty, FindResource("Neutral-900"));
            dayLimitLabel.SetValue(Label.FontFamilyProperty, FindResource("Mulish-700"));
            dayLimitLabel.SetValue(Label.FontSizeProperty, 15d);
            dayLimitLabel.SetValue(Label.FontAttributesProperty, FontAttributes.Bold);
            dayLimitStack.Children.Add(dayLimitLabel);

            dayLimitView.SetValue(ContentView.ContentProperty, dayLimitStack);
            rootStack.Children.Add(dayLimitView);

            var weekLimitView = new ExtendedContentView();
            weekLimitView.SetValue(ExtendedContentView.CornerRadiusProperty, new CornerRadius(0d, 0d, 8d, 8d));
            weekLimitView.SetValue(ExtendedContentView.BorderThicknessProperty, new Thickness(1d));
            weekLimitView.SetValue(ExtendedContentView.BorderColorProperty, FindResource("Neutral-200"));
            weekLimitView.SetValue(ExtendedContentView.ContentBackgroundColorProperty, FindResource("White"));
            weekLimitView.SetValue(VisualElement.StyleProperty, FindResource("CollectionItem"));
            weekLimitView.SetValue(View.MarginProperty, new Thickness(0d, 0d, 0d, 24d));
            weekLimitView.SetValue(AutomationProperties.IsInAccessibleTreeProperty, false);

            var weekLimitStack = new StackLayout();
            weekLimitStack.SetValue(StackLayout.OrientationProperty, StackOrientation.Vertical);
            weekLimitStack.SetValue(StackBase.SpacingProperty, 4d);
            weekLimitStack.SetValue(View.MarginProperty, new Thickness(16d, 12d, 12d, 12d));
            weekLimitStack.SetValue(AutomationProperties.IsInAccessibleTreeProperty, true);
            weekLimitStack.SetBinding(SemanticProperties.DescriptionProperty, new Binding("AccessibleWeekLimit"));

            var perWeekLabel = new Label();
            perWeekLabel.SetBinding(Label.TextProperty, Translate("card_detail_action_limits_per_week"));
            perWeekLabel.SetValue(Label.TextColorProperty, FindResource("Neutral-700"));
            perWeekLabel.SetValue(Label.FontFamilyProperty, FindResource("Mulish-700"));
            perWeekLabel.SetValue(Label.FontSizeProperty, 14d);
            perWeekLabel.SetValue(Label.FontAttributesProperty, FontAttributes.Bold);
            weekLimitStack.Children.Add(perWeekLabel);

            var weekLimitLabel = new Label();
            weekLimitLabel.SetBinding(Label.TextProperty, new Binding("WeekLimit"));
            weekLimitLabel.SetValue(Label.TextColorProperty, FindResource("Neutral-900"));
            weekLimitLabel.SetValue(Label.FontFamilyProperty, FindResource("Mulish-700"));
            weekLimitLabel.SetValue(Label.FontSizeProperty, 15d);
            weekLimitLabel.SetValue(Label.FontAttributesProperty, FontAttributes.Bold);
            weekLimitStack.Children.Add(weekLimitLabel);

            weekLimitView.SetValue(ContentView.ContentProperty, weekLimitStack);
            rootStack.Children.Add(weekLimitView);

            var withdrawalInfoStack = new StackLayout();
            withdrawalInfoStack.SetValue(StackLayout.OrientationProperty, StackOrientation.Horizontal);
            withdrawalInfoStack.SetValue(StackBase.SpacingProperty, 12d);
            withdrawalInfoStack.SetValue(View.HorizontalOptionsProperty, LayoutOptions.FillAndExpand);
            withdrawalInfoStack.SetValue(AutomationProperties.IsInAccessibleTreeProperty, false);

            var withdrawalInfoIcon = new TintedImage();
            withdrawalInfoIcon.SetValue(Image.SourceProperty, ImageSource.FromFile("icon_info"));
            withdrawalInfoIcon.SetValue(TintedImage.TintColorProperty, FindResource("Secondary-600"));
            withdrawalInfoIcon.SetValue(View.VerticalOptionsProperty, LayoutOptions.Start);
            withdrawalInfoStack.Children.Add(withdrawalInfoIcon);

            var withdrawalInfoLabel = new Label();
            withdrawalInfoLabel.SetBinding(Label.TextProperty, Translate("card_detail_action_limits_withdrawal_info"));
            withdrawalInfoLabel.SetValue(Label.TextColorProperty, FindResource("Neutral-700"));
            withdrawalInfoLabel.SetValue(Label.FontFamilyProperty, FindResource("Mulish-600"));
            withdrawalInfoLabel.SetValue(Label.FontSizeProperty, 14d);
            withdrawalInfoLabel.SetValue(View.HorizontalOptionsProperty, LayoutOptions.FillAndExpand);
            withdrawalInfoLabel.SetValue(AutomationProperties.IsInAccessibleTreeProperty, false);
            withdrawalInfoStack.Children.Add(withdrawalInfoLabel);

            rootStack.Children.Add(withdrawalInfoStack);

            var withdrawalTopRule = new RuleControl();
            withdrawalTopRule.SetValue(BoxView.ColorProperty, FindResource("Neutral-200"));
            withdrawalTopRule.SetValue(View.MarginProperty, new Thickness(-16d, 12d, -16d, 0d));
            rootStack.Children.Add(withdrawalTopRule);

            var withdrawalSpacerRule = new RuleControl();
            withdrawalSpacerRule.SetValue(BoxView.ColorProperty, FindResource("Grey"));
            withdrawalSpacerRule.SetValue(VisualElement.HeightRequestProperty, 24d);
            withdrawalSpacerRule.SetValue(View.MarginProperty, new Thickness(-16d, 0d));
            rootStack.Children.Add(withdrawalSpacerRule);

            var withdrawalBottomRule = new RuleControl();
            withdrawalBottomRule.SetValue(BoxView.ColorProperty, FindResource("Neutral-200"));
            withdrawalBottomRule.SetValue(View.MarginProperty, new Thickness(-16d, 0d));
            rootStack.Children.Add(withdrawalBottomRule);

            // Payment limits
            var paymentsTitleLabel = new Label();
            paymentsTitleLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("CanModifyPaymentLimits"));
            paymentsTitleLabel.SetBinding(Label.TextProperty, Translate("card_detail_action_limits_payments"));
            paymentsTitleLabel.SetValue(Label.TextColorProperty, FindResource("Neutral-900"));
            paymentsTitleLabel.SetValue(Label.FontFamilyProperty, FindResource("Mulish-700"));
            paymentsTitleLabel.SetValue(Label.FontSizeProperty, 18d);
            paymentsTitleLabel.SetValue(Label.FontAttributesProperty, FontAttributes.Bold);
            paymentsTitleLabel.SetBinding(SemanticProperties.HintProperty, Translate("card_detail_action_limits_payments_info"));
            paymentsTitleLabel.SetValue(View.MarginProperty, PlatformMargin(new Thickness(0d, 16d), new Thickness(0d, 16d, 0d, -24d)));
            rootStack.Children.Add(paymentsTitleLabel);

            var paymentsNotAllowedTitleLabel = new Label();
            paymentsNotAllowedTitleLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("CanModifyPaymentLimits", converter: (IValueConverter)FindResource("BoolInvertConverter")));
            paymentsNotAllowedTitleLabel.SetBinding(Label.TextProperty, Translate("card_detail_action_limits_payments"));
            paymentsNotAllowedTitleLabel.SetValue(Label.TextColorProperty, FindResource("Neutral-900"));
            paymentsNotAllowedTitleLabel.SetValue(Label.FontFamilyProperty, FindResource("Mulish-700"));
            paymentsNotAllowedTitleLabel.SetValue(Label.FontSizeProperty, 18d);
            paymentsNotAllowedTitleLabel.SetValue(Label.FontAttributesProperty, FontAttributes.Bold);
            paymentsNotAllowedTitleLabel.SetBinding(SemanticProperties.HintProperty, Translate("card_detail_action_limits_payments_info_not_allowed"));
            paymentsNotAllowedTitleLabel.SetValue(View.MarginProperty, PlatformMargin(new Thickness(0d, 16d), new Thickness(0d, 16d, 0d, -24d)));
            rootStack.Children.Add(paymentsNotAllowedTitleLabel);

            var messageControl = new MessageControl();
            messageControl.SetValue(View.MarginProperty, new Thickness(0d, 0d, 0d, 12d));
            rootStack.Children.Add(messageControl);

            var paymentLimitsGrid = new Grid();
            paymentLimitsGrid.SetValue(View.MarginProperty, new Thickness(-16d, 0d, -16d, 24d));
            paymentLimitsGrid.SetValue(View.HorizontalOptionsProperty, LayoutOptions.FillAndExpand);

            var paymentLimitsView = new CollectionView();
            paymentLimitsView.SetValue(View.HorizontalOptionsProperty, LayoutOptions.FillAndExpand);
            paymentLimitsView.SetBinding(ItemsView.ItemsSourceProperty, new Binding("PaymentLimits") { TargetNullValue = FindResource("EmptyArray") });
            paymentLimitsView.SetValue(ItemsView.ItemTemplateProperty, FindResource("CardLimitsTemplateSelector"));
            paymentLimitsView.SetBinding(SelectableItemsView.SelectedItemProperty, new Binding("SelectedItem"));
            paymentLimitsView.SetBinding(SelectableItemsView.SelectionChangedCommandProperty, new Binding("SelectPaymentLimitCommand"));
            paymentLimitsView.SetValue(SelectableItemsView.SelectionModeProperty, SelectionMode.Single);
            paymentLimitsView.SetBinding(VisualElement.HeightRequestProperty, new Binding("PaymentLimitsHeight"));
            paymentLimitsGrid.Children.Add(paymentLimitsView);

            var spinner = new Spinner();
            spinner.SetValue(View.HorizontalOptionsProperty, LayoutOptions.Center);
            spinner.SetValue(View.VerticalOptionsProperty, LayoutOptions.Center);
            spinner.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsChangingLimit"));
            paymentLimitsGrid.Children.Add(spinner);

            rootStack.Children.Add(paymentLimitsGrid);

            var paymentsInfoStack = new StackLayout();
            paymentsInfoStack.SetValue(StackLayout.OrientationProperty, StackOrientation.Horizontal);
            paymentsInfoStack.SetValue(StackBase.SpacingProperty, 12d);
            paymentsInfoStack.SetValue(View.MarginProperty, new Thickness(0d, 8d, 0d, 0d));
            paymentsInfoStack.SetValue(View.HorizontalOptionsProperty, LayoutOptions.FillAndExpand);
            paymentsInfoStack.SetValue(AutomationProperties.IsInAccessibleTreeProperty, false);

            var paymentsInfoIcon = new TintedImage();
            paymentsInfoIcon.SetValue(Image.SourceProperty, ImageSource.FromFile("icon_info"));
            paymentsInfoIcon.SetValue(TintedImage.TintColorProperty, FindResource("Secondary-600"));
            paymentsInfoIcon.SetValue(View.VerticalOptionsProperty, LayoutOptions.Start);
            paymentsInfoStack.Children.Add(paymentsInfoIcon);

            var paymentsInfoLabel = new Label();
            paymentsInfoLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("CanModifyPaymentLimits"));
            paymentsInfoLabel.SetBinding(Label.TextProperty, Translate("card_detail_action_limits_payments_info"));
            paymentsInfoLabel.SetValue(Label.TextColorProperty, FindResource("Neutral-700"));
            paymentsInfoLabel.SetValue(Label.FontFamilyProperty, FindResource("Mulish-600"));
            paymentsInfoLabel.SetValue(Label.FontSizeProperty, 14d);
            paymentsInfoLabel.SetValue(View.HorizontalOptionsProperty, LayoutOptions.FillAndExpand);
            paymentsInfoLabel.SetValue(AutomationProperties.IsInAccessibleTreeProperty, false);
            paymentsInfoStack.Children.Add(paymentsInfoLabel);

            var cannotChangeLimitsLabel = new Label();
            cannotChangeLimitsLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("CanModifyPaymentLimits", converter: (IValueConverter)FindResource("BoolInvertConverter")));
            cannotChangeLimitsLabel.SetBinding(Label.TextProperty, new Binding("CannotChangeLimitsText"));
            cannotChangeLimitsLabel.SetValue(Label.TextColorProperty, FindResource("Neutral-700"));
            cannotChangeLimitsLabel.SetValue(Label.FontFamilyProperty, FindResource("Mulish-600"));
            cannotChangeLimitsLabel.SetValue(Label.FontSizeProperty, 14d);
            cannotChangeLimitsLabel.SetValue(View.HorizontalOptionsProperty, LayoutOptions.FillAndExpand);
            cannotChangeLimitsLabel.SetValue(AutomationProperties.IsInAccessibleTreeProperty, false);
            paymentsInfoStack.Children.Add(cannotChangeLimitsLabel);

            rootStack.Children.Add(paymentsInfoStack);

            scrollView.Content = rootStack;
            this.SetValue(ContentPage.ContentProperty, scrollView);
        }

        private object FindResource(string key)
        {
            if (Resources.TryGetValue(key, out var value))
                return value;
            if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out value))
                return value;
            return null;
        }

        private static BindingBase Translate(string key)
        {
            return new TranslateExtension { Text = key }.ProvideValue(null);
        }

        private static Thickness PlatformMargin(Thickness iOS, Thickness android)
        {
            return new OnPlatform<Thickness>
            {
                Platforms =
                {
                    new On { Platform = new List<string>(1) { "iOS" }, Value = iOS },
                    new On { Platform = new List<string>(1) { "Android" }, Value = android },
                },
            };
        }
    }
}
