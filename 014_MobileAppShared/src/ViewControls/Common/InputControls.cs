/*
 * Provides form controls that wrap entries, labels, a date picker and a check box behind bindable
 * properties, copying each new value onto a private child view and sending user input back through
 * two-way properties. The entry control filters typing with a regular expression, starts a
 * restartable delay that runs a command once typing pauses, and runs another button's command when
 * the keyboard's return key is pressed. The label controls show a value or a placeholder and run a
 * command on tap, which the date control uses to open its hidden picker. Every command run here is
 * first checked with CanExecute, and a null command is ignored.
 */
using System.Text.RegularExpressions;
using System.Windows.Input;
using MobileApp.Shared.Models.Common;

namespace MobileApp.Shared.ViewControls.Common;

/// <summary>
/// A labelled entry. With ValidationRegex, text that does not match is refused as it is typed;
/// the keyboard's return runs the KeyboardButton's command, and UserStoppedTypingCommand runs
/// when typing pauses.
/// </summary>
public class InputControl : VerticalStackLayout
{
    public static readonly BindableProperty LabelTextProperty =
        BindableProperty.Create(nameof(LabelText), typeof(string), typeof(InputControl), propertyChanged: (b, _, n) => ((InputControl)b)._label.Text = (string)n);

    /// <summary>
    /// Two-way by default, so the bound view model receives what OnTextChanged writes. A value set
    /// from outside is pushed into Entry.Text, whose TextChanged then writes the same value back,
    /// which changes nothing and so does not loop.
    /// </summary>
    public static readonly BindableProperty ValueTextProperty =
        BindableProperty.Create(nameof(ValueText), typeof(string), typeof(InputControl), defaultBindingMode: BindingMode.TwoWay, propertyChanged: (b, _, n) => ((InputControl)b).Entry.Text = (string)n);

    public static readonly BindableProperty PlaceholderTextProperty =
        BindableProperty.Create(nameof(PlaceholderText), typeof(string), typeof(InputControl), propertyChanged: (b, _, n) => ((InputControl)b).Entry.Placeholder = (string)n);

    public static readonly BindableProperty KeyboardProperty =
        BindableProperty.Create(nameof(Keyboard), typeof(Keyboard), typeof(InputControl), Keyboard.Default, propertyChanged: (b, _, n) => ((InputControl)b).Entry.Keyboard = (Keyboard)n);

    /// <summary>
    /// Only true switches the keyboard, and setting the flag back to false leaves Keyboard.Email in
    /// place. When this flag and NumbersAndPunctuationKeyboard are both set, the one set last
    /// decides the keyboard.
    /// </summary>
    public static readonly BindableProperty IsEmailInputProperty =
        BindableProperty.Create(nameof(IsEmailInput), typeof(bool), typeof(InputControl), false, propertyChanged: (b, _, n) => { if ((bool)n) ((InputControl)b).Keyboard = Keyboard.Email; });

    /// <summary>
    /// Goes through the Keyboard property, whose callback then passes Keyboard.Numeric on to the
    /// Entry.
    /// </summary>
    public static readonly BindableProperty NumbersAndPunctuationKeyboardProperty =
        BindableProperty.Create(nameof(NumbersAndPunctuationKeyboard), typeof(bool), typeof(InputControl), false, propertyChanged: (b, _, n) => { if ((bool)n) ((InputControl)b).Keyboard = Keyboard.Numeric; });

    /// <summary>
    /// The default int.MaxValue means no practical limit; because the callback runs only on a
    /// change, the Entry keeps its own limit until MaxLength is set.
    /// </summary>
    public static readonly BindableProperty MaxLengthProperty =
        BindableProperty.Create(nameof(MaxLength), typeof(int), typeof(InputControl), int.MaxValue, propertyChanged: (b, _, n) => ((InputControl)b).Entry.MaxLength = (int)n);

    /// <summary>
    /// The whole new text is checked on every change, and Regex.IsMatch accepts a match anywhere in
    /// it, so a pattern that must cover all of the text needs ^ and $. Example: with "^[0-9]*$",
    /// typing "a" after "12" puts "12" back.
    /// </summary>
    public static readonly BindableProperty ValidationRegexProperty =
        BindableProperty.Create(nameof(ValidationRegex), typeof(string), typeof(InputControl));

    /// <summary>
    /// When return is pressed, only a Button or a BackgroundImageButton is acted on; any other View
    /// is ignored.
    /// </summary>
    public static readonly BindableProperty KeyboardButtonProperty =
        BindableProperty.Create(nameof(KeyboardButton), typeof(View), typeof(InputControl));

    public static readonly BindableProperty KeyboardButtonTextProperty =
        BindableProperty.Create(nameof(KeyboardButtonText), typeof(string), typeof(InputControl));

    public static readonly BindableProperty UnFocusCommandProperty =
        BindableProperty.Create(nameof(UnFocusCommand), typeof(ICommand), typeof(InputControl));

    /// <summary>
    /// The delay is started only when this command is non-null at the moment the text changes.
    /// </summary>
    public static readonly BindableProperty UserStoppedTypingCommandProperty =
        BindableProperty.Create(nameof(UserStoppedTypingCommand), typeof(ICommand), typeof(InputControl));

    /// <summary>
    /// How long typing must pause before UserStoppedTypingCommand runs.
    /// </summary>
    public static TimeSpan StoppedTypingDelay { get; set; } = TimeSpan.FromMilliseconds(600);

    private readonly Label _label = new();
    /// <summary>
    /// Holds the source of the pending stopped-typing delay; it is replaced on each accepted
    /// change, so only the newest delay can fire.
    /// </summary>
    private CancellationTokenSource _typing;

    public InputControl()
    {
        Spacing = 4;
        Children.Add(_label);
        Children.Add(Entry);
        Entry.TextChanged += OnTextChanged;
        Entry.Completed += (_, _) => RunKeyboardButton();
        // Losing focus runs UnFocusCommand with the current ValueText as its parameter.
        Entry.Unfocused += (_, _) => Run(UnFocusCommand, ValueText);
    }

    /// <summary>
    /// Created with the instance, so the constructor can subscribe to its events, and exposed so
    /// pages can reach the inner entry.
    /// </summary>
    public Entry Entry { get; } = new();

    public string LabelText { get => (string)GetValue(LabelTextProperty); set => SetValue(LabelTextProperty, value); }

    public string ValueText { get => (string)GetValue(ValueTextProperty); set => SetValue(ValueTextProperty, value); }

    public string PlaceholderText { get => (string)GetValue(PlaceholderTextProperty); set => SetValue(PlaceholderTextProperty, value); }

    public Keyboard Keyboard { get => (Keyboard)GetValue(KeyboardProperty); set => SetValue(KeyboardProperty, value); }

    public bool IsEmailInput { get => (bool)GetValue(IsEmailInputProperty); set => SetValue(IsEmailInputProperty, value); }

    public bool NumbersAndPunctuationKeyboard { get => (bool)GetValue(NumbersAndPunctuationKeyboardProperty); set => SetValue(NumbersAndPunctuationKeyboardProperty, value); }

    public int MaxLength { get => (int)GetValue(MaxLengthProperty); set => SetValue(MaxLengthProperty, value); }

    public string ValidationRegex { get => (string)GetValue(ValidationRegexProperty); set => SetValue(ValidationRegexProperty, value); }

    public View KeyboardButton { get => (View)GetValue(KeyboardButtonProperty); set => SetValue(KeyboardButtonProperty, value); }

    public string KeyboardButtonText { get => (string)GetValue(KeyboardButtonTextProperty); set => SetValue(KeyboardButtonTextProperty, value); }

    public ICommand UnFocusCommand { get => (ICommand)GetValue(UnFocusCommandProperty); set => SetValue(UnFocusCommandProperty, value); }

    public ICommand UserStoppedTypingCommand { get => (ICommand)GetValue(UserStoppedTypingCommandProperty); set => SetValue(UserStoppedTypingCommandProperty, value); }

    private void OnTextChanged(object sender, TextChangedEventArgs e)
    {
        // Null or empty text always passes, so the field can be cleared whatever the pattern.
        // Writing OldTextValue back raises TextChanged again with the old text, which is then
        // checked the same way.
        if (!string.IsNullOrEmpty(ValidationRegex) && !string.IsNullOrEmpty(e.NewTextValue) && !Regex.IsMatch(e.NewTextValue, ValidationRegex))
        {
            Entry.Text = e.OldTextValue;
            return;
        }

        // Only accepted text reaches ValueText, so a refused character never reaches the bound
        // view model.
        ValueText = e.NewTextValue;

        if (UserStoppedTypingCommand != null)
        {
            // Cancelling the previous source stops its pending delay. Example: with the 600 ms
            // default and keys at 0, 300 and 500 ms, the command runs once, at about 1100 ms.
            _typing?.Cancel();
            _typing = new CancellationTokenSource();
            var token = _typing.Token;
            // Passing the same token together with OnlyOnRanToCompletion means a cancelled delay
            // never reaches the continuation. The continuation runs on the default scheduler, so
            // Dispatcher.Dispatch moves the command back to this control's dispatcher, and
            // ValueText is read at that moment, not when the key was pressed. StoppedTypingDelay
            // is static, so changing it affects every InputControl.
            Task.Delay(StoppedTypingDelay, token).ContinueWith(_ => Dispatcher.Dispatch(() => Run(UserStoppedTypingCommand, ValueText)), token, TaskContinuationOptions.OnlyOnRanToCompletion, TaskScheduler.Default);
        }
    }

    private void RunKeyboardButton()
    {
        // Matching is by type: the Button case also covers ExtendedButton and other Button
        // subclasses, while BackgroundImageButton derives from Grid and so needs its own case,
        // which reads its Command and CommandParameter.
        switch (KeyboardButton)
        {
            case Button button:
                Run(button.Command, button.CommandParameter);
                break;
            case BackgroundImageButton button:
                Run(button.Command, button.CommandParameter);
                break;
        }
    }

    private static void Run(ICommand command, object parameter)
    {
        // A null command makes the comparison false, so nothing runs and no exception is thrown.
        if (command?.CanExecute(parameter) == true)
        {
            command.Execute(parameter);
        }
    }
}

/// <summary>
/// A label with its value (or a placeholder when there is none), tapped to run TapCommand.
/// </summary>
public class LabelValueControl : Grid
{
    public static readonly BindableProperty LabelTextProperty =
        BindableProperty.Create(nameof(LabelText), typeof(string), typeof(LabelValueControl), propertyChanged: (b, _, n) => ((LabelValueControl)b)._label.Text = (string)n);

    /// <summary>
    /// A change of either ValueText or PlaceholderText recomputes the shown text through
    /// UpdateValue.
    /// </summary>
    public static readonly BindableProperty ValueTextProperty =
        BindableProperty.Create(nameof(ValueText), typeof(string), typeof(LabelValueControl), propertyChanged: (b, _, _) => ((LabelValueControl)b).UpdateValue());

    /// <summary>
    /// Value takes non-string data: its ToString() becomes ValueText, and null gives a null
    /// ValueText, so the placeholder shows. Example: Value = 42 shows "42".
    /// </summary>
    public static readonly BindableProperty ValueProperty =
        BindableProperty.Create(nameof(Value), typeof(object), typeof(LabelValueControl), propertyChanged: (b, _, n) => ((LabelValueControl)b).ValueText = n?.ToString());

    public static readonly BindableProperty PlaceholderTextProperty =
        BindableProperty.Create(nameof(PlaceholderText), typeof(string), typeof(LabelValueControl), propertyChanged: (b, _, _) => ((LabelValueControl)b).UpdateValue());

    public static readonly BindableProperty LineBreakModeProperty =
        BindableProperty.Create(nameof(LineBreakMode), typeof(LineBreakMode), typeof(LabelValueControl), LineBreakMode.WordWrap, propertyChanged: (b, _, n) => ((LabelValueControl)b)._value.LineBreakMode = (LineBreakMode)n);

    public static readonly BindableProperty TapCommandProperty =
        BindableProperty.Create(nameof(TapCommand), typeof(ICommand), typeof(LabelValueControl));

    /// <summary>
    /// Used only when TapCommand is null; the tap handler picks between the two.
    /// </summary>
    public static readonly BindableProperty CommandProperty =
        BindableProperty.Create(nameof(Command), typeof(ICommand), typeof(LabelValueControl));

    public static readonly BindableProperty IconSourceProperty =
        BindableProperty.Create(nameof(IconSource), typeof(ImageSource), typeof(LabelValueControl), propertyChanged: (b, _, n) => ((LabelValueControl)b)._icon.Source = (ImageSource)n);

    public static readonly BindableProperty IsSelectableProperty =
        BindableProperty.Create(nameof(IsSelectable), typeof(bool), typeof(LabelValueControl), false);

    private readonly Label _label = new();
    private readonly Label _value = new() { FontAttributes = FontAttributes.Bold };
    private readonly TintedImage _icon = new() { WidthRequest = 20, HeightRequest = 20 };

    public LabelValueControl()
    {
        // The label and value stack takes the remaining width, and the icon column sizes to the
        // icon.
        ColumnDefinitions = [new(GridLength.Star), new(GridLength.Auto)];
        this.Add(new VerticalStackLayout { Spacing = 2, Children = { _label, _value } }, 0);
        this.Add(_icon, 1);
        var tap = new TapGestureRecognizer();
        tap.Tapped += (_, _) =>
        {
            // TapCommand wins whenever it is non-null, even if its CanExecute returns false; in
            // that case Command is not tried. The chosen command gets null as its parameter.
            if ((TapCommand ?? Command) is { } command && command.CanExecute(null))
            {
                command.Execute(null);
            }
        };
        GestureRecognizers.Add(tap);
    }

    public string LabelText { get => (string)GetValue(LabelTextProperty); set => SetValue(LabelTextProperty, value); }

    public string ValueText { get => (string)GetValue(ValueTextProperty); set => SetValue(ValueTextProperty, value); }

    public object Value { get => GetValue(ValueProperty); set => SetValue(ValueProperty, value); }

    public string PlaceholderText { get => (string)GetValue(PlaceholderTextProperty); set => SetValue(PlaceholderTextProperty, value); }

    public LineBreakMode LineBreakMode { get => (LineBreakMode)GetValue(LineBreakModeProperty); set => SetValue(LineBreakModeProperty, value); }

    public ICommand TapCommand { get => (ICommand)GetValue(TapCommandProperty); set => SetValue(TapCommandProperty, value); }

    public ICommand Command { get => (ICommand)GetValue(CommandProperty); set => SetValue(CommandProperty, value); }

    public ImageSource IconSource { get => (ImageSource)GetValue(IconSourceProperty); set => SetValue(IconSourceProperty, value); }

    public bool IsSelectable { get => (bool)GetValue(IsSelectableProperty); set => SetValue(IsSelectableProperty, value); }

    private void UpdateValue()
    {
        // Null or empty ValueText falls back to PlaceholderText. Example: ValueText "" with
        // placeholder "Choose" shows "Choose".
        _value.Text = string.IsNullOrEmpty(ValueText) ? PlaceholderText : ValueText;
    }
}

/// <summary>
/// A labelled date: tapping opens the date picker (limited to MinDate … MaxDate, starting at the
/// suggestion); the chosen date is Date. FeedbackMessage shows under it.
/// </summary>
public class LabelValueDatePickerControl : LabelValueControl
{
    /// <summary>
    /// Two-way so a chosen date reaches the view model. A null Date leaves the picker on its
    /// current date, and Date is not copied into ValueText here, so the shown text comes from
    /// whatever is bound to ValueText or Value.
    /// </summary>
    public static readonly BindableProperty DateProperty =
        BindableProperty.Create(nameof(Date), typeof(DateTime?), typeof(LabelValueDatePickerControl), defaultBindingMode: BindingMode.TwoWay, propertyChanged: (b, _, n) => { if (n is DateTime date) ((LabelValueDatePickerControl)b)._picker.Date = date; });

    /// <summary>
    /// MinDate and MaxDate default to DateTime.MinValue and DateTime.MaxValue; because the
    /// callbacks run only on a change, the picker keeps its own limits until they are set.
    /// </summary>
    public static readonly BindableProperty MinDateProperty =
        BindableProperty.Create(nameof(MinDate), typeof(DateTime), typeof(LabelValueDatePickerControl), DateTime.MinValue, propertyChanged: (b, _, n) => ((LabelValueDatePickerControl)b)._picker.MinimumDate = (DateTime)n);

    public static readonly BindableProperty MaxDateProperty =
        BindableProperty.Create(nameof(MaxDate), typeof(DateTime), typeof(LabelValueDatePickerControl), DateTime.MaxValue, propertyChanged: (b, _, n) => ((LabelValueDatePickerControl)b)._picker.MaximumDate = (DateTime)n);

    /// <summary>
    /// Read only when Date is null, as the date the picker opens on.
    /// </summary>
    public static readonly BindableProperty SuggestionDateProperty =
        BindableProperty.Create(nameof(SuggestionDate), typeof(DateTime?), typeof(LabelValueDatePickerControl));

    public static readonly BindableProperty FeedbackMessageProperty =
        BindableProperty.Create(nameof(FeedbackMessage), typeof(string), typeof(LabelValueDatePickerControl), propertyChanged: (b, _, n) => ((LabelValueDatePickerControl)b)._feedback.Text = (string)n);

    private readonly DatePicker _picker = new() { IsVisible = false };
    private readonly Label _feedback = new();

    public LabelValueDatePickerControl()
    {
        // Row 0 holds the inherited label, value and icon; row 1 stacks the feedback label and the
        // hidden picker in the same cell.
        RowDefinitions = [new(GridLength.Auto), new(GridLength.Auto)];
        this.Add(_feedback, 0, 1);
        this.Add(_picker, 0, 1);
        // Any change of the picker's date raises DateSelected and so writes Date, including the
        // change made below from SuggestionDate.
        _picker.DateSelected += (_, e) => Date = e.NewDate;
        // Replaces the inherited TapCommand, which the base tap handler prefers over Command. Its
        // CanExecute follows IsEnabled and is checked on each tap, so tapping a disabled control
        // does nothing.
        TapCommand = new Command(() =>
        {
            if (Date == null && SuggestionDate is { } suggestion)
            {
                _picker.Date = suggestion;
            }

            // Making the hidden picker visible and focusing it opens it; nothing here hides it
            // again afterwards.
            _picker.IsVisible = true;
            _picker.Focus();
        }, () => IsEnabled);
    }

    public DateTime? Date { get => (DateTime?)GetValue(DateProperty); set => SetValue(DateProperty, value); }

    public DateTime MinDate { get => (DateTime)GetValue(MinDateProperty); set => SetValue(MinDateProperty, value); }

    public DateTime MaxDate { get => (DateTime)GetValue(MaxDateProperty); set => SetValue(MaxDateProperty, value); }

    public DateTime? SuggestionDate { get => (DateTime?)GetValue(SuggestionDateProperty); set => SetValue(SuggestionDateProperty, value); }

    public string FeedbackMessage { get => (string)GetValue(FeedbackMessageProperty); set => SetValue(FeedbackMessageProperty, value); }
}

/// <summary>
/// A check box before its content (a label or an input), tapped anywhere to toggle; IsSelected
/// follows the box.
/// </summary>
[ContentProperty(nameof(Content))]
public class CheckboxControl : Grid
{
    /// <summary>
    /// Two-way. A change from the view model is pushed into the box, whose CheckedChanged then
    /// fires with a value equal to IsSelected and changes nothing further.
    /// </summary>
    public static readonly BindableProperty IsSelectedProperty =
        BindableProperty.Create(nameof(IsSelected), typeof(bool), typeof(CheckboxControl), false, BindingMode.TwoWay, propertyChanged: (b, _, n) => ((CheckboxControl)b)._box.IsChecked = (bool)n);

    /// <summary>
    /// With the default true, every change of the box is written straight to IsSelected.
    /// </summary>
    public static readonly BindableProperty ToggleBehaviourProperty =
        BindableProperty.Create(nameof(ToggleBehaviour), typeof(bool), typeof(CheckboxControl), true);

    private readonly CheckBox _box = new() { VerticalOptions = LayoutOptions.Center };
    /// <summary>
    /// Remembers the view placed in column 1, so a new Content can replace it.
    /// </summary>
    private View _content;

    public CheckboxControl()
    {
        ColumnDefinitions = [new(GridLength.Auto), new(GridLength.Star)];
        this.Add(_box, 0);
        _box.CheckedChanged += (_, e) =>
        {
            // With ToggleBehaviour off, the box is forced back to IsSelected. That raises
            // CheckedChanged again with a value equal to IsSelected, which stops there, so
            // IsSelected then changes only through its binding.
            if (ToggleBehaviour)
            {
                IsSelected = e.Value;
            }
            else if (e.Value != IsSelected)
            {
                _box.IsChecked = IsSelected;
            }
        };
        var tap = new TapGestureRecognizer();
        // A tap anywhere on the Grid flips the box, and the change then goes through the
        // CheckedChanged rules above.
        tap.Tapped += (_, _) => _box.IsChecked = !_box.IsChecked;
        GestureRecognizers.Add(tap);
    }

    public bool IsSelected { get => (bool)GetValue(IsSelectedProperty); set => SetValue(IsSelectedProperty, value); }

    /// <summary>
    /// Without it, a tap does not change IsSelected (the view model decides).
    /// </summary>
    public bool ToggleBehaviour { get => (bool)GetValue(ToggleBehaviourProperty); set => SetValue(ToggleBehaviourProperty, value); }

    public View Content
    {
        get => _content;
        set
        {
            // The old view is removed first so column 1 only ever holds one view; setting null
            // only removes it.
            if (_content != null)
            {
                Children.Remove(_content);
            }

            _content = value;
            if (value != null)
            {
                // Content is a plain property, not a bindable one; the ContentProperty attribute
                // lets XAML place the child element here.
                this.Add(value, 1);
            }
        }
    }
}

/// <summary>
/// Two tabs over a list; Tab1Selected tells which is chosen, a dot marks a tab with news.
/// </summary>
public class ListTabControl : Grid
{
    /// <summary>
    /// Two-way so a tab click reaches the view model; the default true selects the first tab.
    /// </summary>
    public static readonly BindableProperty Tab1SelectedProperty =
        BindableProperty.Create(nameof(Tab1Selected), typeof(bool), typeof(ListTabControl), true, BindingMode.TwoWay, propertyChanged: (b, _, _) => ((ListTabControl)b).Update());

    public static readonly BindableProperty Tab1LabelTextProperty =
        BindableProperty.Create(nameof(Tab1LabelText), typeof(string), typeof(ListTabControl), propertyChanged: (b, _, n) => ((ListTabControl)b)._tab1.Text = (string)n);

    public static readonly BindableProperty Tab2LabelTextProperty =
        BindableProperty.Create(nameof(Tab2LabelText), typeof(string), typeof(ListTabControl), propertyChanged: (b, _, n) => ((ListTabControl)b)._tab2.Text = (string)n);

    public static readonly BindableProperty Tab1HasUpdateProperty =
        BindableProperty.Create(nameof(Tab1HasUpdate), typeof(bool), typeof(ListTabControl), false, propertyChanged: (b, _, _) => ((ListTabControl)b).Update());

    public static readonly BindableProperty Tab2HasUpdateProperty =
        BindableProperty.Create(nameof(Tab2HasUpdate), typeof(bool), typeof(ListTabControl), false, propertyChanged: (b, _, _) => ((ListTabControl)b).Update());

    private readonly Button _tab1 = new();
    private readonly Button _tab2 = new();

    public ListTabControl()
    {
        ColumnDefinitions = [new(GridLength.Star), new(GridLength.Star)];
        this.Add(_tab1, 0);
        this.Add(_tab2, 1);
        // Clicking the tab that is already selected sets the same value, so no update runs.
        _tab1.Clicked += (_, _) => Tab1Selected = true;
        _tab2.Clicked += (_, _) => Tab1Selected = false;
        // Called once here because propertyChanged does not fire for default values, so the first
        // bold state and borders come from this call.
        Update();
    }

    public bool Tab1Selected { get => (bool)GetValue(Tab1SelectedProperty); set => SetValue(Tab1SelectedProperty, value); }

    public string Tab1LabelText { get => (string)GetValue(Tab1LabelTextProperty); set => SetValue(Tab1LabelTextProperty, value); }

    public string Tab2LabelText { get => (string)GetValue(Tab2LabelTextProperty); set => SetValue(Tab2LabelTextProperty, value); }

    public bool Tab1HasUpdate { get => (bool)GetValue(Tab1HasUpdateProperty); set => SetValue(Tab1HasUpdateProperty, value); }

    public bool Tab2HasUpdate { get => (bool)GetValue(Tab2HasUpdateProperty); set => SetValue(Tab2HasUpdateProperty, value); }

    private void Update()
    {
        // Exactly one tab is bold at any time; example: Tab1Selected false makes tab 2 bold and
        // tab 1 plain. A tab flagged with an update gets a border of width 1, and one without gets
        // none.
        _tab1.FontAttributes = Tab1Selected ? FontAttributes.Bold : FontAttributes.None;
        _tab2.FontAttributes = Tab1Selected ? FontAttributes.None : FontAttributes.Bold;
        _tab1.BorderWidth = Tab1HasUpdate ? 1 : 0;
        _tab2.BorderWidth = Tab2HasUpdate ? 1 : 0;
    }
}

/// <summary>
/// A titled block whose details open and close on a tap.
/// </summary>
public class ExpandableControl : VerticalStackLayout
{
    public static readonly BindableProperty TitleProperty =
        BindableProperty.Create(nameof(Title), typeof(string), typeof(ExpandableControl), propertyChanged: (b, _, n) => ((ExpandableControl)b)._title.Text = (string)n);

    public static readonly BindableProperty IconProperty =
        BindableProperty.Create(nameof(Icon), typeof(ImageSource), typeof(ExpandableControl), propertyChanged: (b, _, n) => ((ExpandableControl)b)._icon.Source = (ImageSource)n);

    /// <summary>
    /// The given view is hosted inside _details, so it is hidden and shown together with that
    /// container.
    /// </summary>
    public static readonly BindableProperty DetailsProperty =
        BindableProperty.Create(nameof(Details), typeof(View), typeof(ExpandableControl), propertyChanged: (b, _, n) => ((ExpandableControl)b)._details.Content = (View)n);

    private readonly Label _title = new() { FontAttributes = FontAttributes.Bold, VerticalOptions = LayoutOptions.Center };
    private readonly TintedImage _icon = new() { WidthRequest = 24, HeightRequest = 24 };
    /// <summary>
    /// Starts hidden, so every block opens collapsed.
    /// </summary>
    private readonly ContentView _details = new() { IsVisible = false };

    public ExpandableControl()
    {
        var header = new HorizontalStackLayout { Spacing = 12, Children = { _icon, _title } };
        var tap = new TapGestureRecognizer();
        tap.Tapped += (_, _) => _details.IsVisible = !_details.IsVisible;
        // Only the header takes the tap, so taps inside the details do not close the block.
        header.GestureRecognizers.Add(tap);
        Children.Add(header);
        Children.Add(_details);
    }

    public string Title { get => (string)GetValue(TitleProperty); set => SetValue(TitleProperty, value); }

    public ImageSource Icon { get => (ImageSource)GetValue(IconProperty); set => SetValue(IconProperty, value); }

    public View Details { get => (View)GetValue(DetailsProperty); set => SetValue(DetailsProperty, value); }
}

/// <summary>
/// A text given as HTML, with its links in LinkColor.
/// </summary>
public class HtmlLinkLabel : Label
{
    /// <summary>
    /// Html is copied into Text, and with TextType set to Html the label renders the markup.
    /// </summary>
    public static readonly BindableProperty HtmlProperty =
        BindableProperty.Create(nameof(Html), typeof(string), typeof(HtmlLinkLabel), propertyChanged: (b, _, n) => ((Label)b).Text = (string)n);

    public static readonly BindableProperty LinkColorProperty =
        BindableProperty.Create(nameof(LinkColor), typeof(Color), typeof(HtmlLinkLabel));

    /// <summary>
    /// Size defaults to 14, but the callback runs only on a change, so FontSize keeps the label's
    /// own default until Size is set.
    /// </summary>
    public static readonly BindableProperty SizeProperty =
        BindableProperty.Create(nameof(Size), typeof(double), typeof(HtmlLinkLabel), 14d, propertyChanged: (b, _, n) => ((Label)b).FontSize = (double)n);

    public HtmlLinkLabel()
    {
        // Set in the constructor so any Text assigned later, including through Html, is rendered
        // as HTML.
        TextType = TextType.Html;
    }

    public string Html { get => (string)GetValue(HtmlProperty); set => SetValue(HtmlProperty, value); }

    public Color LinkColor { get => (Color)GetValue(LinkColorProperty); set => SetValue(LinkColorProperty, value); }

    public double Size { get => (double)GetValue(SizeProperty); set => SetValue(SizeProperty, value); }
}
