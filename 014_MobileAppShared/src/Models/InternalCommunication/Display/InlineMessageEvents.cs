using MobileApp.Shared.Models.Common;

namespace MobileApp.Shared.Models.InternalCommunication.Display;

/// <summary>
/// The current page shows this result's message in its message bar.
/// </summary>
public class ShowInlineMessageEvent(IControllerResult result) : InternalCommunicationEvent<IControllerResult>(result);

/// <summary>
/// The current page hides its message bar.
/// </summary>
public class HideInlineMessageEvent;
