namespace MobileApp.Shared.Attributes;

/// <summary>
/// A view model property that BaseViewModel.Reset sets back (to the value given, or to the
/// property type's default when none or null is given) when the user logs out.
/// </summary>
[AttributeUsage(AttributeTargets.Property)]
public class ClearOnResetAttribute(object value = null) : Attribute
{
    public object Value { get; } = value;
}
