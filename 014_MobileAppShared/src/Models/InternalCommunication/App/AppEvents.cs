namespace MobileApp.Shared.Models.InternalCommunication.App;

/// <summary>
/// Asks the app to start again; the value tells whether the intent data is cleared.
/// </summary>
public class RestartEvent(bool clearIntentData = true) : InternalCommunicationEvent<bool>(clearIntentData);

/// <summary>
/// The app went to the background.
/// </summary>
public class SleepEvent;

/// <summary>
/// The app came back from the background.
/// </summary>
public class ResumeEvent;

/// <summary>
/// Logging out is put off (another app of the bank is being opened) until UnblockLogoutEvent.
/// </summary>
public class BlockLogoutEvent;

public class UnblockLogoutEvent;

/// <summary>
/// The session ended on this device: what the user saw is forgotten.
/// </summary>
public class LoggedOutEvent;
