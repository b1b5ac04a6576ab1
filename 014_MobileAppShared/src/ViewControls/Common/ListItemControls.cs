using System.Windows.Input;
using MobileApp.Shared.Models.Common;

namespace MobileApp.Shared.ViewControls.Common;

/// <summary>
/// A row of a selection list (its BindingContext a SelectableListItem): title, description and a
/// mark when selected; a tap toggles the item. PositionInList (position, count) is read out by
/// screen readers.
/// </summary>
public class SelectableListItemControl : Grid
{
    public static readonly BindableProperty PositionInListProperty =
        BindableProperty.Create(nameof(PositionInList), typeof(Tuple<int, int>), typeof(SelectableListItemControl), propertyChanged: (b, _, n) => ((SelectableListItemControl)b).OnPosition((Tuple<int, int>)n));

    protected readonly Label TitleLabel = new() { FontAttributes = FontAttributes.Bold };
    protected readonly Label DescriptionLabel = new();
    protected readonly View Mark;

    public SelectableListItemControl() : this(new TintedImage { Source = "icon_check", WidthRequest = 20, HeightRequest = 20 })
    {
    }

    protected SelectableListItemControl(View mark)
    {
        Mark = mark;
        Padding = new Thickness(0, 12);
        ColumnDefinitions = [new(GridLength.Star), new(GridLength.Auto)];
        TitleLabel.SetBinding(Label.TextProperty, new Binding(nameof(SelectableListItem.Title)));
        DescriptionLabel.SetBinding(Label.TextProperty, new Binding(nameof(SelectableListItem.Description)));
        DescriptionLabel.SetBinding(IsVisibleProperty, new Binding(nameof(SelectableListItem.Description), converter: new Converters.Common.HasValueConverter()));
        this.Add(new VerticalStackLayout { Spacing = 2, Children = { TitleLabel, DescriptionLabel } }, 0);
        this.Add(Mark, 1);
        BindMark();
        var tap = new TapGestureRecognizer();
        tap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding(nameof(SelectableListItem.ToggleSelectionCommand)));
        GestureRecognizers.Add(tap);
    }

    public Tuple<int, int> PositionInList { get => (Tuple<int, int>)GetValue(PositionInListProperty); set => SetValue(PositionInListProperty, value); }

    protected virtual void BindMark()
    {
        Mark.SetBinding(IsVisibleProperty, new Binding(nameof(SelectableListItem.IsSelected)));
    }

    private void OnPosition(Tuple<int, int> position)
    {
        SemanticProperties.SetHint(this, position == null ? null : $"{position.Item1}/{position.Item2}");
    }
}

/// <summary>
/// A row of a list of which one is chosen: a radio button.
/// </summary>
public class RadioListItemControl : SelectableListItemControl
{
    public RadioListItemControl() : base(new RadioButton { InputTransparent = true })
    {
    }

    protected override void BindMark()
    {
        Mark.SetBinding(RadioButton.IsCheckedProperty, new Binding(nameof(SelectableListItem.IsSelected)));
    }
}

/// <summary>
/// A row of a list of which several are chosen: a check box.
/// </summary>
public class CheckListItemControl : SelectableListItemControl
{
    public CheckListItemControl() : base(new CheckBox { InputTransparent = true })
    {
    }

    protected override void BindMark()
    {
        Mark.SetBinding(CheckBox.IsCheckedProperty, new Binding(nameof(SelectableListItem.IsSelected)));
    }
}

/// <summary>
/// A tile around any content that runs Command with its Identifier when tapped.
/// </summary>
public class SelectableItemView : ContentView
{
    public static readonly BindableProperty IdentifierProperty =
        BindableProperty.Create(nameof(Identifier), typeof(object), typeof(SelectableItemView));

    public static readonly BindableProperty CommandProperty =
        BindableProperty.Create(nameof(Command), typeof(ICommand), typeof(SelectableItemView));

    public SelectableItemView()
    {
        var tap = new TapGestureRecognizer();
        tap.Tapped += (_, _) =>
        {
            if (Command?.CanExecute(Identifier) == true)
            {
                Command.Execute(Identifier);
            }
        };
        GestureRecognizers.Add(tap);
    }

    public object Identifier { get => GetValue(IdentifierProperty); set => SetValue(IdentifierProperty, value); }

    public ICommand Command { get => (ICommand)GetValue(CommandProperty); set => SetValue(CommandProperty, value); }
}

/// <summary>
/// The same tile as an item of a carousel.
/// </summary>
public class SelectCarouselItemView : SelectableItemView;
