namespace MobileApp.Shared.Models.Main;

/// <summary>
/// A quick action the user put on the main screen.
/// </summary>
public class Action
{
    public ActionType Type { get; set; }
}
