/*
 * Displays an office from its binding context as three lines, name, address and phone, and makes
 * the whole view a tap target. The tap recognizer takes its command from this control's TapCommand
 * and its parameter from the binding context, so the command receives the office itself.
 */
using System.Windows.Input;
using ZalriFen.Frontend.Shared.Modules.Contact.Models;

namespace MobileApp.Shared.ViewControls.Communication.Office;

/// <summary>
/// An office (its binding context): name, address and phone number; a tap runs TapCommand with the
/// office.
/// </summary>
public class OfficeControl : ContentView
{
    public static readonly BindableProperty TapCommandProperty =
        BindableProperty.Create(nameof(TapCommand), typeof(ICommand), typeof(OfficeControl));

    public OfficeControl()
    {
        var name = new Label { FontSize = 16 };
        name.SetBinding(Label.TextProperty, new Binding(nameof(OfficeInfoModel.Name)));
        name.SetDynamicResource(Label.FontFamilyProperty, "Mulish-700");

        var address = new Label { FontSize = 14 };
        // Shows street and house number, a comma, then zip code and city; all four paths go
        // through ContactInfo on the office.
        address.SetBinding(Label.TextProperty, new MultiBinding
        {
            StringFormat = "{0} {1}, {2} {3}",
            Bindings =
            {
                new Binding("ContactInfo.Street"), new Binding("ContactInfo.StreetNumber"),
                new Binding("ContactInfo.ZipCode"), new Binding("ContactInfo.City")
            }
        });

        var phone = new Label { FontSize = 14 };
        phone.SetBinding(Label.TextProperty, new Binding("ContactInfo.PhoneNumber"));

        var tap = new TapGestureRecognizer();
        tap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding(nameof(TapCommand), source: this));
        // The path "." binds the parameter to the whole binding context rather than to one of its
        // properties.
        tap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
        GestureRecognizers.Add(tap);

        Content = new VerticalStackLayout { Padding = new Thickness(12), Spacing = 2, Children = { name, address, phone } };
    }

    public ICommand TapCommand { get => (ICommand)GetValue(TapCommandProperty); set => SetValue(TapCommandProperty, value); }
}
