using System.Globalization;
using MobileApp.Shared.Models.Common;

namespace MobileApp.Shared.Models.Login;

/// <summary>
/// A language the app can be shown in, as a row of the language choice.
/// </summary>
public class Language : SelectableListItem
{
    public Language(CultureInfo culture)
    {
        Culture = culture;
        Title = culture.TextInfo.ToTitleCase(culture.NativeName.Split(' ')[0]);
    }

    public CultureInfo Culture { get; }
}
