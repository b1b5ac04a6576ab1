using System.Windows.Input;
using QuaroNo.Interfaces;
using QuaroNo.Response;

namespace MobileApp.Shared.Models.Common;

/// <summary>
/// A heading between the rows of a list.
/// </summary>
public class ListLabel(string text) : IListItem
{
    public string Text { get; } = text;
}

/// <summary>
/// A row that does something when chosen.
/// </summary>
public class ListAction(string text, ICommand command = null) : IListItem
{
    public string Text { get; } = text;

    public ICommand Command { get; } = command;
}

/// <summary>
/// The row shown in the place of an empty list.
/// </summary>
public class EmptyListState(string text, string iconSource = null) : IListItem
{
    public string Text { get; } = text;

    public string IconSource { get; } = iconSource;
}

/// <summary>
/// A message row of a list (a failed fetch, for example).
/// </summary>
public class MessageWidgetState(MessageWidgetType type) : IListItem
{
    public MessageWidgetType Type { get; } = type;
}

/// <summary>
/// Room between rows.
/// </summary>
public class Spacer(double size = 16, Color color = null) : IListItem
{
    public double Size { get; } = size;

    public Color Color { get; } = color ?? Colors.Transparent;
}

/// <summary>
/// A line between rows.
/// </summary>
public class Rule : IListItem;
