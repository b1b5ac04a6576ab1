using MobileApp.Shared.ViewControls.Common.BottomSheet;

namespace MobileApp.Shared.ViewControls.Card.BottomSheet;

/// <summary>
/// The question whether to request a new PIN (the cost and the address it goes to are asked by the view model).
/// </summary>
public class NewPinConfirmationControl : ConfirmationControl;
