using MobileApp.Shared.ViewControls.Common.BottomSheet;

namespace MobileApp.Shared.ViewControls.Payment.BottomSheet;

/// <summary>
/// The question whether to cancel a payment (request) under way: the page's confirmation sheet.
/// </summary>
public class CancelConfirmationControl : ConfirmationControl;
