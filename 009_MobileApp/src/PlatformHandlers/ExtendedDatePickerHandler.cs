/*
 * Connects an extended date picker control to the MAUI date picker handler on Android, so that the
 * cross-platform control learns when the native date dialog is cancelled or dismissed. Creating
 * the platform view builds one DialogListener for the current virtual view. Every dialog the base
 * handler then creates gets that listener as both its cancel and its dismiss listener. When the
 * virtual view changes, the listener is pointed at the new control and its WasCancelled flag is
 * reset. On Android a cancelled dialog calls its cancel listener before dismissing, so
 * WasCancelled is already set when DialogDismissed runs.
 */
using Android.Content;
using Microsoft.Maui.Handlers;
using Microsoft.Maui.Platform;

namespace MobileApp.PlatformHandlers;

/// <summary>
/// The extended date picker handler.
/// </summary>
public class ExtendedDatePickerHandler : DatePickerHandler, IExtendedDatePickerHandler
{
    /// <summary>
    /// Android-side companion view. The update, connect and disconnect overrides forward to it only
    /// when it is non-null.
    /// </summary>
    private Platforms.Android.Handlers.ExtendedMauiDatePickerAndroid extendedPlatformView;

    /// <summary>
    /// Created in CreatePlatformView and shared by every dialog built afterwards. It is null until
    /// the platform view exists.
    /// </summary>
    private DialogListener dialogListener;

    /// <summary>
    /// Gets the property mapper.
    /// </summary>
    private static IPropertyMapper<IDatePicker, IDatePickerHandler> Mapper
    {
        get
        {
            // Takes the mapper that DatePickerHandler.Mapper returns and adds the extended
            // property keys to it, so one mapper carries both the standard and the extended
            // mappings.
            IPropertyMapper<IDatePicker, IDatePickerHandler> mapper = DatePickerHandler.Mapper;
#pragma warning disable CS8625
            mapper.Add(nameof(PlatformControls.IExtendedDatePicker.PickerKind), MapPickerKind);
            mapper.Add(nameof(PlatformControls.IExtendedDatePicker.PlaceHolder), MapPlaceHolder);
            mapper.Add(nameof(PlatformControls.IExtendedDatePicker.NullableDate), MapNullableDate);
            mapper.Add(nameof(PlatformControls.IExtendedDatePicker.IsNullable), MapIsNullable);
#pragma warning restore CS8625
            return mapper;
        }
    }

    /// <summary>
    /// Passes the base command mapper on unchanged, because this handler defines no commands of its
    /// own.
    /// </summary>
    public static CommandMapper<IPicker, IDatePickerHandler> CommandMapper => DatePickerHandler.CommandMapper;

    /// <summary>
    /// The explicit cast throws if the attached virtual view does not implement
    /// IExtendedDatePicker.
    /// </summary>
    PlatformControls.IExtendedDatePicker IExtendedDatePickerHandler.VirtualView => (PlatformControls.IExtendedDatePicker)this.VirtualView;

    Platforms.Android.Handlers.ExtendedMauiDatePickerAndroid IExtendedDatePickerHandler.PlatformView => (Platforms.Android.Handlers.ExtendedMauiDatePickerAndroid)this.PlatformView;

    /// <summary>
    /// Initializes a new instance of the <see cref="ExtendedDatePickerHandler"/> class.
    /// </summary>
    public ExtendedDatePickerHandler()
        : base(Mapper, CommandMapper)
    {
    }

    /// <summary>
    /// Map Picker Kind
    /// </summary>
#pragma warning disable CS8605
    private static void MapPickerKind(IDatePickerHandler handler, IDatePicker datePicker)
    {
    }
#pragma warning restore CS8605

    /// <summary>
    /// Map PlaceHolder
    /// </summary>
#pragma warning disable CS8605
    private static void MapPlaceHolder(IDatePickerHandler handler, IDatePicker datePicker)
    {
    }
#pragma warning restore CS8605

    /// <summary>
    /// Map Nullable Date
    /// </summary>
#pragma warning disable CS8605
    private static void MapNullableDate(IDatePickerHandler handler, IDatePicker datePicker)
    {
    }
#pragma warning restore CS8605

    /// <summary>
    /// Map Is Nullable
    /// </summary>
#pragma warning disable CS8605
    private static void MapIsNullable(IDatePickerHandler handler, IDatePicker datePicker)
    {
    }
#pragma warning restore CS8605

    /// <inheritdoc/>
    protected override MauiDatePicker CreatePlatformView()
    {
        // The listener must exist before CreateDatePickerDialog attaches it to a dialog. A virtual
        // view that is not an IExtendedDatePicker yields a null target, and the listener then
        // ignores every callback.
        this.dialogListener = new DialogListener(this.VirtualView as PlatformControls.IExtendedDatePicker);

        return base.CreatePlatformView();
    }

    /// <inheritdoc/>
    protected override Android.App.DatePickerDialog CreateDatePickerDialog(int year, int month, int day)
    {
        // The base builds the dialog from the year, month and day it is given. The same listener
        // is then registered for both dismiss and cancel, so either outcome reaches the control.
        Android.App.DatePickerDialog dialog = base.CreateDatePickerDialog(year, month, day);
        dialog.SetOnDismissListener(this.dialogListener);
        dialog.SetOnCancelListener(this.dialogListener);
        return dialog;
    }

    /// <inheritdoc/>
    public override void UpdateValue(string property)
    {
        // The base mapping runs first, then the extended view receives the same property name
        // together with the current platform view.
        base.UpdateValue(property);

        if (this.extendedPlatformView != null)
        {
            this.extendedPlatformView.UpdateValue(this.PlatformView, property);
        }
    }

    /// <inheritdoc/>
    protected override void ConnectHandler(MauiDatePicker platformView)
    {
        // The base connection finishes before the extended view is told that the platform view is
        // ready.
        base.ConnectHandler(platformView);
        if (this.extendedPlatformView != null)
        {
            this.extendedPlatformView.PlatformViewReady(platformView);
        }
    }

    /// <inheritdoc/>
    public override void SetVirtualView(IView view)
    {
        base.SetVirtualView(view);
        // SetVirtualView can run before CreatePlatformView, when no listener exists yet. In that
        // case CreatePlatformView binds the new view when it creates the listener.
        if (this.dialogListener != null)
        {
            this.dialogListener.ChangeExtendedDatePicker(view as PlatformControls.IExtendedDatePicker);
        }
    }

    /// <inheritdoc/>
    protected override void DisconnectHandler(MauiDatePicker platformView)
    {
        base.DisconnectHandler(platformView);
        if (this.extendedPlatformView != null)
        {
            this.extendedPlatformView.DisconnectHandler(platformView);
        }
    }

    /// <summary>
    /// Dialog Listener
    /// </summary>
    private class DialogListener : Java.Lang.Object, IDialogInterfaceOnDismissListener, IDialogInterfaceOnCancelListener
    {
        /// <summary>
        /// Control that receives the callbacks. While it is null, OnCancel and OnDismiss do
        /// nothing.
        /// </summary>
        private PlatformControls.IExtendedDatePicker extendedDatePicker;

        /// <summary>
        /// Binding clears WasCancelled, so a cancel recorded earlier is not read as belonging to
        /// the next dialog.
        /// </summary>
        public DialogListener(PlatformControls.IExtendedDatePicker extendedDatePicker)
        {
            this.extendedDatePicker = extendedDatePicker;
            if (this.extendedDatePicker != null)
            {
                this.extendedDatePicker.WasCancelled = false;
            }
        }

        /// <summary>
        /// Called on every virtual view change. It rebinds the listener and clears the new
        /// control's flag in the same way the constructor does.
        /// </summary>
        public void ChangeExtendedDatePicker(PlatformControls.IExtendedDatePicker extendedDatePicker)
        {
            this.extendedDatePicker = extendedDatePicker;
            if (this.extendedDatePicker != null)
            {
                this.extendedDatePicker.WasCancelled = false;
            }
        }

        /// <summary>
        /// On Cancel
        /// </summary>
        public void OnCancel(IDialogInterface dialog)
        {
            // Only records the cancel. The dismiss callback that follows is what notifies the
            // control.
            if (this.extendedDatePicker != null)
            {
                this.extendedDatePicker.WasCancelled = true;
            }
        }

        /// <summary>
        /// On Dismiss
        /// </summary>
        public void OnDismiss(IDialogInterface dialog)
        {
            // DialogDismissed is an optional delegate, so a dismiss is dropped when no handler is
            // assigned.
            if (this.extendedDatePicker != null && this.extendedDatePicker.DialogDismissed != null)
            {
                this.extendedDatePicker.DialogDismissed();
            }
        }
    }
}
