/*
 * Reusable Xamarin.Forms controls with preset styling, page and popup templates, and a builder for
 * a heading box. The templated page and popup set a ControlTemplate whose grid holds a
 * ContentPresenter, so their content is laid out inside the template's padding and size.
 * TemplatePopUpActivity is the wait overlay that the request and location code push and pop.
 * TemplateBox builds a heading row, an optional action on the right, and an optional content row
 * from its arguments.
 */
using System;
using Plugin.InputKit.Shared.Controls;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;

/// <summary>
/// A transparent button in the FONTS.FontAwesome family that fills its cell.
/// </summary>
public class FABtn : Button
{
    public FABtn()
    {
        InitializeComponent();
    }
    void InitializeComponent()
    {
        TextColor = COLORS.DarkGray;
        BackgroundColor = Color.Transparent;
        FontFamily = FONTS.FontAwesome;
        FontSize = 18;
        HorizontalOptions = LayoutOptions.FillAndExpand;
        VerticalOptions = LayoutOptions.FillAndExpand;
    }

}
public class FALabel : Label
{
    public FALabel()
    {
        InitializeComponent();
    }
    void InitializeComponent()
    {
        FontFamily = FONTS.FontAwesome;
        FontSize = 18;
    }

}

/// <summary>
/// A heading in FONTS.Noir, limited to two lines and cut with an ellipsis at the end.
/// </summary>
public class TxtHeading : Label
{
    public TxtHeading()
    {
        InitializeComponent();
    }
    void InitializeComponent()
    {
        FontFamily = FONTS.Noir;
        HorizontalOptions = LayoutOptions.FillAndExpand;
        VerticalOptions = LayoutOptions.CenterAndExpand;
        LineBreakMode = LineBreakMode.TailTruncation;
        MaxLines = 2;
    }
}

/// <summary>
/// An InputKit radio button in the app's blue, with a mid-grey circle.
/// </summary>
public class RadioButtonCustom : RadioButton
{

    public RadioButtonCustom()
    {
        InitializeComponent();
    }
    void InitializeComponent()
    {
        Color = COLORS.Blue;
        TextFontSize = 16;
        Spacing = 10;
        CircleColor = COLORS.MidGray;
        CircleSize = 22;
    }
}

public class CheckBoxCustom : CheckBox
{
    public CheckBoxCustom()
    {
        InitializeComponent();
    }
    void InitializeComponent()
    {
        Type = CheckBox.CheckType.Check;
        Color = Color.White;
        BorderColor = Color.Transparent;
        BoxBackgroundColor = COLORS.Gray;
        Spacing = 10;
    }
}

/// <summary>
/// Neither event is raised by this class by itself; callers fire them through SendCustomFocused and
/// OnBackspacePressed.
/// </summary>
public class CustomEntry : Entry
{
    public delegate void BackspaceEventhandler(object sender, EventArgs e);

    public event BackspaceEventhandler OnBackspace;

    public event EventHandler FocusedCustom;

    public void SendCustomFocused()
    {
        if (FocusedCustom != null)
        {
            FocusedCustom(this, EventArgs.Empty);
        }
    }

    public void OnBackspacePressed()
    {
        if (OnBackspace != null)
        {

            // Raised with a null sender and null args, so handlers cannot use the sender to find
            // the entry.
            OnBackspace(null, null);
        }
    }
}

/// <summary>
/// A page whose content appears inside TemplateMain's padding.
/// </summary>
public class TemplateContentPage : ContentPage
{
    public TemplateContentPage()
    {
        ControlTemplate = new ControlTemplate(typeof(TemplateMain));
    }
}

public class TemplateMain : Grid
{
    public TemplateMain()
    {
        ContentPresenter content = new ContentPresenter();
        Children.Add(content, 0, 0);
        // Padding of 15 on the left, top and right, and none at the bottom.
        Padding = new Thickness(15, 15, 15, 0);
    }
}

public class TemplateBox : Grid
{
    /// <summary>
    /// Passing contactItemsData turns the action into a real button and adds that grid as the
    /// content row; isActive false gives a grey heading and no action.
    /// </summary>
    public TemplateBox(FormattedString txtHeading, FormattedString txtContent, Command btnCmd, bool isActive = true, bool showButton = true, Grid contactItemsData = null)
    {
        bool isApple = (contactItemsData != null);
        Grid grdParent = new Grid
        {
            ColumnSpacing = 0,
            RowSpacing = 0,
            Margin = new Thickness(0, 0, 0, 8),
            BackgroundColor = COLORS.LightGray
        };
        grdParent.RowDefinitions.Add(new RowDefinition
        {
            Height = 50
        });
        // Column 0 takes the remaining width and column 1 sizes to the action element.
        grdParent.ColumnDefinitions.Add(new ColumnDefinition());
        grdParent.ColumnDefinitions.Add(new ColumnDefinition
        {
            Width = GridLength.Auto
        });

        Color bgColor = COLORS.Gray;
        if (isActive)
        {
            bgColor = COLORS.Blue;
        }

        grdParent.Children.Add(new ContentView
        {
            BackgroundColor = bgColor, Padding = new Thickness(15, 5), Content = new TxtHeading { TextColor = Color.White, FormattedText = txtHeading }
        }, 0, 0);

        if (isActive)
        {
            bgColor = COLORS.Blue;
            if (showButton)
            {
                string btnText = "\uF054";
                // With contact data, a button in column 1 runs btnCmd. Without it, column 1 shows
                // a label, and a tap anywhere on the box runs btnCmd.
                if (isApple)
                {
                    btnText = "\uF067";
                    grdParent.Children.Add(new ContentView { Content = new FABtn
                    {
                        CornerRadius = 0,
                        WidthRequest = 50,
                        BackgroundColor = COLORS.Turquoise,
                        TextColor = Color.White,
                        Text = btnText,
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                        VerticalOptions = LayoutOptions.FillAndExpand,
                        Command = btnCmd
                    }}, 1, 0);
                }
                else
                {
                    grdParent.Children.Add(new ContentView
                    {
                        BackgroundColor = COLORS.Turquoise,
                        Padding = new Thickness(20, 5),
                        Content = new FALabel
                        {
                            TextColor = Color.White,
                            Text = btnText,
                            HorizontalOptions = LayoutOptions.CenterAndExpand,
                            VerticalOptions = LayoutOptions.CenterAndExpand
                        }
                    }, 1, 0);
                    TapGestureRecognizer tap = new TapGestureRecognizer()
                    {
                        Command = btnCmd,
                    };
                    // The gesture sits on grdParent, so taps on the heading and content rows also
                    // run btnCmd.
                    grdParent.GestureRecognizers.Add(tap);
                }
            }
        }
        if (txtContent != null)
        {
            var content = new ContentView
            {
                Padding = 15,
                Content = new Label
                {
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    FontSize = 12,
                    FormattedText = txtContent
                }
            };
            // The content row spans both columns, under the heading and the action.
            grdParent.Children.Add(content, 0, 1);
            Grid.SetColumnSpan(content, 2);
        }
        // An empty contact grid is not added.
        if (isApple && contactItemsData.Children.Count > 0)
        {
            grdParent.Children.Add(contactItemsData, 0, 1);
            Grid.SetColumnSpan(contactItemsData, 2);
        }
        Children.Add(grdParent);
    }
}

public class TemplatePopUp : PopupPage
{
    public TemplatePopUp()
    {
        ControlTemplate = new ControlTemplate(typeof(TemplatePopUpInside));
    }
}

/// <summary>
/// A centred white popup frame with 25 padding, 80% of the screen width and capped at 300.
/// </summary>
public class TemplatePopUpInside : Grid
{
    public TemplatePopUpInside()
    {
        ContentPresenter content = new ContentPresenter();
        Children.Add(content, 0, 0);
        HorizontalOptions = LayoutOptions.CenterAndExpand;
        VerticalOptions = LayoutOptions.CenterAndExpand;
        // For example, a screen 1080 pixels wide at density 3 gives 80% of 360, which is 288,
        // under the cap; wider screens stop at 300.
        WidthRequest = Helpers.WidthPercent(80, 300);
        Padding = 25;
        BackgroundColor = Color.White;
    }
}

/// <summary>
/// A half-transparent white overlay with a spinning indicator.
/// </summary>
public class TemplatePopUpActivity : PopupPage
{
    public TemplatePopUpActivity()
    {
        BackgroundColor = new Color(255, 255, 255, .5);
        var aInd = new ActivityIndicator { IsRunning = true, HeightRequest = 60, WidthRequest = 60, HorizontalOptions = LayoutOptions.CenterAndExpand, VerticalOptions = LayoutOptions.CenterAndExpand };

        Content = aInd;
    }

    /// <summary>
    /// Returning true for back and false for an outside tap keeps the overlay from being closed.
    /// </summary>
    protected override bool OnBackButtonPressed()
    {
        //Prevent hardware back button
        return true;
    }

    protected override bool OnBackgroundClicked()
    {
        //Prevent dismissing
        return false;
    }
}

public static class TitleViewCustom
{
    /// <summary>
    /// When noArrow is false, the title is shifted 80 units to the left; when it is true, the title
    /// has no margin.
    /// </summary>
    public static View CreateTitleView(string text, bool noArrow = false)
    {
        var leftMargin = -80;
        if (noArrow)
        {
            leftMargin = 0;
        }
        var stack = new StackLayout();
        stack.Children.Add(new Label
        {
            Text = text,
            FontSize = 18,
            TextColor = COLORS.DarkBlue,
            HorizontalOptions = LayoutOptions.CenterAndExpand,
            VerticalOptions = LayoutOptions.CenterAndExpand,
        });

        stack.HorizontalOptions = LayoutOptions.CenterAndExpand;
        stack.BackgroundColor = Color.Transparent;
        stack.Margin = new Thickness(leftMargin, 0, 0, 0);

        return stack;
    }
}
