/*
 * Adds a tap recognizer to every child view of a layout, both existing and later added ones, and
 * on a tap runs Command with that row's binding context, which for a bindable layout is the row's
 * item. When the behavior has no binding context of its own it borrows the layout's and follows
 * its changes, so a Command binding resolves against the same view model as the layout.
 */
using System.Windows.Input;

namespace MobileApp.Shared.Behaviors.Common;

/// <summary>
/// Runs Command with the item of a bindable layout's row when the row is tapped. Without a binding
/// context of its own the behavior takes the layout's.
/// </summary>
public class LayoutItemTappedBehavior : Behavior<Layout>
{
    public static readonly BindableProperty CommandProperty =
        BindableProperty.Create(nameof(Command), typeof(ICommand), typeof(LayoutItemTappedBehavior));

    private bool _inheritsContext;

    public ICommand Command { get => (ICommand)GetValue(CommandProperty); set => SetValue(CommandProperty, value); }

    protected override void OnAttachedTo(Layout layout)
    {
        base.OnAttachedTo(layout);
        // Records whether the context was borrowed; only then is the layout's context copied now
        // and followed on later changes.
        _inheritsContext = BindingContext == null;
        if (_inheritsContext)
        {
            BindingContext = layout.BindingContext;
            layout.BindingContextChanged += OnLayoutBindingContextChanged;
        }

        layout.ChildAdded += OnChildAdded;
        foreach (var child in layout.Children.OfType<View>())
        {
            AddTap(child);
        }
    }

    protected override void OnDetachingFrom(Layout layout)
    {
        layout.ChildAdded -= OnChildAdded;
        // Removing a handler that was never added does nothing for a C# event, so this line needs
        // no check of whether the context was borrowed.
        layout.BindingContextChanged -= OnLayoutBindingContextChanged;
        base.OnDetachingFrom(layout);
    }

    private void OnLayoutBindingContextChanged(object sender, EventArgs e) => BindingContext = ((BindableObject)sender).BindingContext;

    private void OnChildAdded(object sender, ElementEventArgs e)
    {
        if (e.Element is View view)
        {
            AddTap(view);
        }
    }

    private void AddTap(View row)
    {
        var tap = new TapGestureRecognizer();
        tap.Tapped += (_, _) =>
        {
            // Guarded by CanExecute with the row's item, so a missing command or one that refuses
            // the item leaves the tap without effect.
            if (Command?.CanExecute(row.BindingContext) == true)
            {
                Command.Execute(row.BindingContext);
            }
        };
        row.GestureRecognizers.Add(tap);
    }
}
