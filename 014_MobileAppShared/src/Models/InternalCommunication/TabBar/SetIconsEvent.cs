namespace MobileApp.Shared.Models.InternalCommunication.TabBar;

/// <summary>
/// The tab bar picks its icons again (after a theme change).
/// </summary>
public class SetIconsEvent;
