/*
 * Builds a card-reader signing page in code. Its steps run from placing the card, through typing
 * each server challenge, to entering the reader's response. Navigation values go into the view
 * model taken from BindingContext. Nearly every element binds to that model, so Challenges,
 * IsKeyboardVisible and IsInvalidResponse drive what is shown. The custom keyboard and confirm
 * button sit in the bottom row.
 */
using LocalizationResourceManager.Maui;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Shapes;
using Microsoft.Maui.Controls.Xaml;
using Microsoft.Maui.Layouts;
using MobileApp.Shared.Models.Authentication;
using CustomKeyboard = MobileApp.Shared.ViewControls.Authentication.CustomKeyboard;
using MobileApp.Shared.ViewControls.Card;
using MobileApp.Shared.ViewControls.Common;
using MobileApp.Shared.ViewModels.ScaSigning;
using ZalriFen.Frontend.Shared.Modules.Authentication.Models;
using ZalriFen.Frontend.Shared.Modules.Cards.Models;

namespace MobileApp.Shared.Views.Phone.ScaSigning;

public partial class UcrSignPage : BaseContentPage, IQueryAttributable
{
    public UcrSignPage()
    {
        InitializeComponent();
        // Model is null unless BindingContext is already a UcrSignViewModel, and then Reset is
        // skipped.
        Model?.Reset();
    }

    private UcrSignViewModel Model => BindingContext as UcrSignViewModel;

    // The navigation parameters, handed to the view model (the card is of a derived type, which query properties
    // cannot take).
    public void ApplyQueryAttributes(IDictionary<string, object> query)
    {
        if (query.TryGetValue("signType", out var signType))
        {
            // The cast throws if the value is not a ScaSignType.
            Model?.SignType = (ScaSignType)signType;
        }

        if (query.TryGetValue("card", out var card))
        {
            // A value of any other type sets SignCard to null.
            Model?.SignCard = card as CardInfoModel;
        }

        if (query.TryGetValue("display", out var display))
        {
            // A missing or differently typed display value sets Challenges to null.
            Model?.Challenges = (display as MobileUcrTicketDisplayModel)?.Challenges;
        }
    }

    private ScrollView ScrScrollableContent;
    private Border stepsBorder;
    private Label stepOne;
    private FlexLayout stepTwo;
    private FlexLayout stepThree;
    private FlexLayout stepSix;
    private Label stepSeven;
    private FlexLayout stepEight;
    private FlexLayout ErrorMessage;
    private Label ErrorMessageLabel;

    /// <summary>
    /// Styles and the challenge template go into Resources before the views that use them. Rows
    /// after the challenges take their number text from Challenges.Count through StepConverter,
    /// each with its own parameter.
    /// </summary>
    private void InitializeComponent()
    {
        ScrScrollableContent = new ScrollView();
        stepsBorder = new Border();
        stepOne = new Label();
        stepTwo = new FlexLayout();
        stepThree = new FlexLayout();
        stepSix = new FlexLayout();
        stepSeven = new Label();
        stepEight = new FlexLayout();
        ErrorMessage = new FlexLayout();
        ErrorMessageLabel = new Label();

        Shell.SetTabBarIsVisible(this, false);
        SetDynamicResource(BaseContentPage.StatusBarColorProperty, "Primary-600");
        SetValue(BaseContentPage.IsDarkStatusBarProperty, true);
        SetBinding(TitleProperty, Translate("authentication_signing"));

        var instructionNumberStyle = new Style(typeof(Label))
        {
            Setters =
            {
                new Setter { Property = Label.FontFamilyProperty, Value = FindResource("Mulish-800") },
                new Setter { Property = Label.FontAttributesProperty, Value = FontAttributes.Bold },
                new Setter { Property = Label.FontSizeProperty, Value = 16d },
                new Setter { Property = Label.TextColorProperty, Value = FindResource("Neutral-900") },
                new Setter { Property = View.HorizontalOptionsProperty, Value = LayoutOptions.Center },
                new Setter { Property = View.VerticalOptionsProperty, Value = LayoutOptions.Center },
            }
        };
        Resources.Add("InstructionNumberStyle", instructionNumberStyle);

        var instructionTextStyle = new Style(typeof(Label))
        {
            Setters =
            {
                new Setter { Property = Label.FontFamilyProperty, Value = FindResource("Mulish-600") },
                new Setter { Property = Label.FontSizeProperty, Value = 16d },
                new Setter { Property = Label.TextColorProperty, Value = FindResource("Neutral-900") },
                new Setter { Property = View.VerticalOptionsProperty, Value = LayoutOptions.Center },
            }
        };
        Resources.Add("InstructionTextStyle", instructionTextStyle);

        var responseStyle = new Style(typeof(Border))
        {
            Triggers =
            {
                new DataTrigger(typeof(Border))
                {
                    Binding = new Binding("IsInvalidResponse"),
                    Value = "True",
                    Setters =
                    {
                        new Setter { Property = VisualElement.BackgroundColorProperty, Value = FindResource("Error-100") },
                        new Setter { Property = Border.StrokeProperty, Value = FindResource("Error-600") },
                    }
                },
                new DataTrigger(typeof(Border))
                {
                    Binding = new Binding("IsInvalidResponse"),
                    Value = "False",
                    Setters =
                    {
                        new Setter { Property = VisualElement.BackgroundColorProperty, Value = FindResource("Neutral-300") },
                        new Setter { Property = Border.StrokeProperty, Value = FindResource("Neutral-300") },
                    }
                },
            }
        };
        Resources.Add("ResponseStyle", responseStyle);

        var challengeTemplateLoader = new ChallengeTemplateLoader();
        challengeTemplateLoader.root = this;
        var challengeTemplate = new DataTemplate(challengeTemplateLoader.LoadDataTemplate);
        Resources.Add("ChallengeTemplate", challengeTemplate);

        var hasValueConverter = (IValueConverter)FindResource("HasValueConverter");
        var stepConverter = (IValueConverter)FindResource("StepConverter");
        var boolInvertConverter = (IValueConverter)FindResource("BoolInvertConverter");

        var rootGrid = new Grid();
        rootGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
        rootGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

        Grid.SetRow(ScrScrollableContent, 0);
        var contentStack = new StackLayout
        {
            Orientation = StackOrientation.Vertical,
            Spacing = 12,
            Margin = new Thickness(12),
        };

        var cardBorder = new Border();
        cardBorder.SetBinding(VisualElement.IsVisibleProperty, new Binding("SignCard", converter: hasValueConverter));
        cardBorder.SetValue(Border.StrokeProperty, FindResource("Neutral-200"));
        cardBorder.StrokeShape = new RoundRectangle { CornerRadius = new CornerRadius(8) };
        cardBorder.StrokeThickness = 1;
        cardBorder.Padding = new Thickness(12);
        var cardItem = new CardItemControl();
        cardItem.SetBinding(CardItemControl.CardProperty, new Binding("SignCard"));
        cardBorder.Content = cardItem;
        contentStack.Children.Add(cardBorder);

        stepsBorder.StrokeShape = new RoundRectangle { CornerRadius = new CornerRadius(8) };
        stepsBorder.SetValue(VisualElement.BackgroundColorProperty, FindResource("Neutral-100"));

        var stepsGrid = new Grid
        {
            Margin = new Thickness(12),
            RowSpacing = 12,
            ColumnSpacing = 12,
        };
        for (var row = 0; row < 8; row++)
        {
            stepsGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
        }
        stepsGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(16) });
        stepsGrid.ColumnDefinitions.Add(new ColumnDefinition());

        // Step 1
        var numberOne = new Label
        {
            LineBreakMode = LineBreakMode.WordWrap,
            MaxLines = 5,
            Style = instructionNumberStyle,
            Text = "1",
        };
        Grid.SetRow(numberOne, 0);
        Grid.SetColumn(numberOne, 0);
        numberOne.SetValue(AutomationProperties.IsInAccessibleTreeProperty, false);
        stepsGrid.Children.Add(numberOne);

        Grid.SetRow(stepOne, 0);
        Grid.SetColumn(stepOne, 1);
        stepOne.LineBreakMode = LineBreakMode.WordWrap;
        stepOne.Style = instructionTextStyle;
        stepOne.SetBinding(Label.TextProperty, Translate("authentication_sign_cardreader_placecard"));
        stepsGrid.Children.Add(stepOne);

        // Step 2
        var numberTwo = new Label
        {
            Style = instructionNumberStyle,
            Text = "2",
        };
        Grid.SetRow(numberTwo, 1);
        Grid.SetColumn(numberTwo, 0);
        numberTwo.SetValue(AutomationProperties.IsInAccessibleTreeProperty, false);
        stepsGrid.Children.Add(numberTwo);

        Grid.SetRow(stepTwo, 1);
        Grid.SetColumn(stepTwo, 1);
        stepTwo.SetValue(AutomationProperties.IsInAccessibleTreeProperty, true);
        var pressLabel = new Label
        {
            Style = instructionTextStyle,
            LineBreakMode = LineBreakMode.WordWrap,
            MaxLines = 5,
        };
        pressLabel.SetBinding(Label.TextProperty, Translate("authentication_sign_cardreader_press"));
        stepTwo.Children.Add(pressLabel);
        stepTwo.Children.Add(new Image
        {
            Margin = new Thickness(4, 4, 0, 4),
            HeightRequest = 24,
            Source = ImageSource.FromFile("icon_cardreader_m2"),
        });
        stepsGrid.Children.Add(stepTwo);

        // Step 3
        var numberThree = new Label
        {
            Style = instructionNumberStyle,
            Text = "3",
        };
        Grid.SetRow(numberThree, 2);
        Grid.SetColumn(numberThree, 0);
        numberThree.SetValue(AutomationProperties.IsInAccessibleTreeProperty, false);
        numberThree.SetBinding(VisualElement.HeightRequestProperty, new Binding("Height", source: stepThree));
        stepsGrid.Children.Add(numberThree);

        Grid.SetRow(stepThree, 2);
        Grid.SetColumn(stepThree, 1);
        stepThree.SetValue(AutomationProperties.IsInAccessibleTreeProperty, true);
        stepThree.Wrap = FlexWrap.Wrap;
        stepThree.AlignContent = FlexAlignContent.End;
        var enterPinLabel = new Label
        {
            Style = instructionTextStyle,
            LineBreakMode = LineBreakMode.WordWrap,
            HeightRequest = 32,
            MaxLines = 3,
        };
        enterPinLabel.SetBinding(Label.TextProperty, Translate("authentication_sign_cardreader_enterpin"));
        stepThree.Children.Add(enterPinLabel);
        var andPressLabel = new Label
        {
            Style = instructionTextStyle,
            LineBreakMode = LineBreakMode.WordWrap,
            HeightRequest = 32,
            MaxLines = 3,
        };
        andPressLabel.SetBinding(Label.TextProperty, Translate("authentication_sign_cardreader_andpress"));
        stepThree.Children.Add(andPressLabel);
        stepThree.Children.Add(new Image
        {
            HeightRequest = 24,
            Margin = new Thickness(4, 0, 0, 0),
            Source = ImageSource.FromFile("icon_cardreader_ok"),
        });
        stepsGrid.Children.Add(stepThree);

        // Challenges
        var challengesLayout = new FlexLayout
        {
            Direction = FlexDirection.Row,
        };
        Grid.SetRow(challengesLayout, 3);
        Grid.SetColumn(challengesLayout, 0);
        Grid.SetColumnSpan(challengesLayout, 2);
        challengesLayout.SetBinding(BindableLayout.ItemsSourceProperty, new Binding("Challenges"));
        BindableLayout.SetItemTemplate(challengesLayout, challengeTemplate);
        stepsGrid.Children.Add(challengesLayout);

        // Step after the challenges: confirm with nothing entered
        var numberSix = new Label
        {
            Style = instructionNumberStyle,
        };
        Grid.SetRow(numberSix, 4);
        Grid.SetColumn(numberSix, 0);
        numberSix.SetValue(AutomationProperties.IsInAccessibleTreeProperty, false);
        numberSix.SetBinding(Label.TextProperty, new Binding("Challenges.Count", converter: stepConverter, converterParameter: "4"));
        numberSix.SetBinding(VisualElement.HeightRequestProperty, new Binding("Height", source: stepSix));
        stepsGrid.Children.Add(numberSix);

        Grid.SetRow(stepSix, 4);
        Grid.SetColumn(stepSix, 1);
        stepSix.SetValue(AutomationProperties.IsInAccessibleTreeProperty, true);
        stepSix.AlignContent = FlexAlignContent.End;
        stepSix.Wrap = FlexWrap.Wrap;
        var enterNothingLabel = new Label
        {
            LineBreakMode = LineBreakMode.WordWrap,
            MaxLines = 3,
            HeightRequest = 32,
            Style = instructionTextStyle,
        };
        enterNothingLabel.SetBinding(Label.TextProperty, Translate("authentication_sign_cardreader_enternothing"));
        stepSix.Children.Add(enterNothingLabel);
        var andPressAgainLabel = new Label
        {
            HeightRequest = 32,
            Style = instructionTextStyle,
            LineBreakMode = LineBreakMode.WordWrap,
            MaxLines = 3,
        };
        andPressAgainLabel.SetBinding(Label.TextProperty, Translate("authentication_sign_cardreader_andpress"));
        stepSix.Children.Add(andPressAgainLabel);
        stepSix.Children.Add(new Image
        {
            HeightRequest = 24,
            Margin = new Thickness(4, 0, 0, 0),
            Source = ImageSource.FromFile("icon_cardreader_ok"),
        });
        stepsGrid.Children.Add(stepSix);

        // Read the response
        var numberSeven = new Label
        {
            Style = instructionNumberStyle,
        };
        Grid.SetRow(numberSeven, 5);
        Grid.SetColumn(numberSeven, 0);
        numberSeven.SetValue(AutomationProperties.IsInAccessibleTreeProperty, false);
        numberSeven.SetBinding(Label.TextProperty, new Binding("Challenges.Count", converter: stepConverter, converterParameter: "5"));
        stepsGrid.Children.Add(numberSeven);

        Grid.SetRow(stepSeven, 5);
        Grid.SetColumn(stepSeven, 1);
        stepSeven.LineBreakMode = LineBreakMode.WordWrap;
        stepSeven.Style = instructionTextStyle;
        stepSeven.SetBinding(Label.TextProperty, Translate("authentication_sign_cardreader_response"));
        stepsGrid.Children.Add(stepSeven);

        // Enter the response
        var numberEight = new Label
        {
            Style = instructionNumberStyle,
        };
        Grid.SetRow(numberEight, 6);
        Grid.SetColumn(numberEight, 0);
        numberEight.SetValue(AutomationProperties.IsInAccessibleTreeProperty, false);
        numberEight.SetBinding(Label.TextProperty, new Binding("Challenges.Count", converter: stepConverter, converterParameter: "6"));
        stepsGrid.Children.Add(numberEight);

        Grid.SetRow(stepEight, 6);
        Grid.SetColumn(stepEight, 1);
        stepEight.Direction = FlexDirection.Row;
        stepEight.HorizontalOptions = LayoutOptions.Fill;
        stepEight.Wrap = FlexWrap.Wrap;

        var responseBorder = new Border
        {
            Style = responseStyle,
            StrokeShape = new RoundRectangle { CornerRadius = new CornerRadius(4) },
            Padding = new Thickness(4),
        };
        var showKeyboardTap = new TapGestureRecognizer();
        showKeyboardTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("ShowKeyboardCommand"));
        responseBorder.GestureRecognizers.Add(showKeyboardTap);

        var responseLayout = new FlexLayout
        {
            Direction = FlexDirection.Column,
            Margin = new Thickness(1),
        };

        var placeholderLabel = new Label
        {
            Style = instructionTextStyle,
            LineBreakMode = LineBreakMode.WordWrap,
        };
        placeholderLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsKeyboardVisible", converter: boolInvertConverter));
        placeholderLabel.SetValue(Label.TextColorProperty, FindResource("Neutral-500"));
        placeholderLabel.SetBinding(Label.TextProperty, Translate("authentication_sign_cardreader_response_placeholder"));
        responseLayout.Children.Add(placeholderLabel);

        var responseLabel = new Label
        {
            Style = instructionTextStyle,
            HorizontalOptions = LayoutOptions.Center,
        };
        responseLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsKeyboardVisible"));
        responseLabel.SetBinding(Label.TextProperty, new Binding("Response"));
        responseLayout.Children.Add(responseLabel);

        var cursor = new Border
        {
            Margin = new Thickness(0, 4, 0, 0),
            WidthRequest = 2,
            HeightRequest = 18,
            StrokeThickness = 0,
            VerticalOptions = LayoutOptions.Center,
        };
        cursor.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsKeyboardVisible"));
        cursor.SetDynamicResource(VisualElement.BackgroundColorProperty, "Primary-600");
        responseLayout.Children.Add(cursor);

        responseBorder.Content = responseLayout;
        stepEight.Children.Add(responseBorder);
        stepsGrid.Children.Add(stepEight);

        // Invalid response
        var warningIcon = new TintedImage
        {
            Source = ImageSource.FromFile("icon_warning"),
            HeightRequest = 16,
            WidthRequest = 16,
            Margin = new Thickness(0),
        };
        Grid.SetRow(warningIcon, 7);
        Grid.SetColumn(warningIcon, 0);
        warningIcon.SetValue(TintedImage.TintColorProperty, FindResource("Error-600"));
        warningIcon.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsInvalidResponse"));
        stepsGrid.Children.Add(warningIcon);

        Grid.SetRow(ErrorMessage, 7);
        Grid.SetColumn(ErrorMessage, 1);
        ErrorMessage.Direction = FlexDirection.Row;
        ErrorMessage.Wrap = FlexWrap.Wrap;
        ErrorMessage.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsInvalidResponse"));

        ErrorMessageLabel.SetValue(Label.FontFamilyProperty, FindResource("Mulish-700"));
        ErrorMessageLabel.FontAttributes = FontAttributes.Bold;
        ErrorMessageLabel.LineBreakMode = LineBreakMode.WordWrap;
        ErrorMessageLabel.SetValue(Label.TextColorProperty, FindResource("Error-600"));
        ErrorMessageLabel.SetBinding(Label.TextProperty, Translate("authentication_sign_cardreader_response_invalid"));
        ErrorMessage.Children.Add(ErrorMessageLabel);
        stepsGrid.Children.Add(ErrorMessage);

        stepsBorder.Content = stepsGrid;
        contentStack.Children.Add(stepsBorder);
        ScrScrollableContent.Content = contentStack;
        rootGrid.Children.Add(ScrScrollableContent);

        // Keyboard area
        var keyboardContainer = new ContentView
        {
            Padding = new Thickness(0, 1, 0, 0),
        };
        Grid.SetRow(keyboardContainer, 1);
        keyboardContainer.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsKeyboardVisible"));
        keyboardContainer.SetValue(VisualElement.BackgroundColorProperty, FindResource("Neutral-200"));

        var keyboardStack = new StackLayout
        {
            Orientation = StackOrientation.Vertical,
            HorizontalOptions = LayoutOptions.Fill,
            VerticalOptions = LayoutOptions.Fill,
        };
        keyboardStack.SetValue(VisualElement.BackgroundColorProperty, FindResource("White"));

        var confirmButton = new BackgroundImageButton
        {
            Margin = new Thickness(16, 8, 16, -8),
            HorizontalOptions = LayoutOptions.Fill,
        };
        confirmButton.SetBinding(BackgroundImageButton.TextProperty, Translate("general_confirm"));
        confirmButton.SetBinding(BackgroundImageButton.IsLoadingProperty, new Binding("IsLoading"));
        confirmButton.SetBinding(BackgroundImageButton.CommandProperty, new Binding("ConfirmResponseCommand"));
        keyboardStack.Children.Add(confirmButton);

        var keyboard = new CustomKeyboard();
        keyboard.SetBinding(CustomKeyboard.DigitEnteredCommandProperty, new Binding("HitKeyCommand"));
        keyboard.SetValue(CustomKeyboard.IsEnabledProperty, true);
        keyboard.SetValue(CustomKeyboard.BiometricAuthenticationTypeProperty, null);
        keyboardStack.Children.Add(keyboard);

        keyboardContainer.Content = keyboardStack;
        rootGrid.Children.Add(keyboardContainer);

        Content = rootGrid;
    }

    private static BindingBase Translate(string key) =>
        new TranslateExtension { Text = key }.ProvideValue(null);

    private object FindResource(string key)
    {
        // The page's own resources win over the application's. If neither has the key, null is
        // returned and the setter gets null.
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

    /// <summary>
    /// One challenge of the server: the step's text and the number to type on the card reader.
    /// </summary>
    private sealed class ChallengeTemplateLoader
    {
        internal UcrSignPage root;

        internal object LoadDataTemplate()
        {
            // root must be set before the template is loaded, because the style is read from that
            // page's Resources.
            var info = new Label { LineBreakMode = LineBreakMode.WordWrap, Style = (Style)root.Resources["InstructionTextStyle"] };
            info.SetBinding(Label.TextProperty, nameof(MobileDisplayableChallengeModel.InfoMessage));
            var value = new Label { FontAttributes = FontAttributes.Bold };
            value.SetBinding(Label.TextProperty, nameof(MobileDisplayableChallengeModel.DisplayValue));
            return new VerticalStackLayout { Margin = new Thickness(28, 0, 0, 0), Children = { info, value } };
        }
    }
}
