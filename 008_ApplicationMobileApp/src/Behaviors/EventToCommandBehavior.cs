/*
 * Binds a named event of any view to an ICommand through reflection. Attaching looks up the event
 * named by EventName, builds a handler of that event's own delegate type that points at OnEvent,
 * and subscribes it. Detaching unsubscribes the same handler. EventName is read only at attach
 * time, so it must be set before the behavior is attached.
 */
using System;
using System.Reflection;
using System.Windows.Input;
using Xamarin.Forms;

namespace Application.MobileApp.Behaviors
{
    /// <summary>
    /// Runs Command when the event named by EventName fires on the attached view. The command gets
    /// CommandParameter when one is set, otherwise the event's arguments.
    /// </summary>
    public class EventToCommandBehavior : BehaviorBase<View>
    {
        public static readonly BindableProperty EventNameProperty = BindableProperty.Create("EventName", typeof(string), typeof(EventToCommandBehavior), null);
        public static readonly BindableProperty CommandProperty = BindableProperty.Create("Command", typeof(ICommand), typeof(EventToCommandBehavior), null);
        public static readonly BindableProperty CommandParameterProperty = BindableProperty.Create("CommandParameter", typeof(object), typeof(EventToCommandBehavior), null);

        /// <summary>
        /// Set in OnAttachedTo and kept so OnDetachingFrom can remove the handler it added.
        /// </summary>
        private Delegate _eventHandler;
        private EventInfo _eventInfo;

        public string EventName
        {
            get => (string)GetValue(EventNameProperty);
            set => SetValue(EventNameProperty, value);
        }

        public ICommand Command
        {
            get => (ICommand)GetValue(CommandProperty);
            set => SetValue(CommandProperty, value);
        }

        public object CommandParameter
        {
            get => GetValue(CommandParameterProperty);
            set => SetValue(CommandParameterProperty, value);
        }

        protected override void OnAttachedTo(View bindable)
        {
            base.OnAttachedTo(bindable);
            // An unknown event fails at attach time with an ArgumentException that names the view
            // type, e.g. EventName "Taped" on a ListView.
            _eventInfo = bindable.GetType().GetRuntimeEvent(EventName)
                ?? throw new ArgumentException($"EventToCommandBehavior: {bindable.GetType().Name} has no event '{EventName}'.");
            // OnEvent takes (object, EventArgs), so this binds to any event whose handler has that
            // shape or a more derived args type, through delegate parameter contravariance; any
            // other handler shape throws here.
            _eventHandler = typeof(EventToCommandBehavior).GetTypeInfo().GetDeclaredMethod(nameof(OnEvent)).CreateDelegate(_eventInfo.EventHandlerType, this);
            _eventInfo.AddEventHandler(bindable, _eventHandler);
        }

        protected override void OnDetachingFrom(View bindable)
        {
            // The null check covers detaching when attaching never got this far.
            _eventInfo?.RemoveEventHandler(bindable, _eventHandler);
            base.OnDetachingFrom(bindable);
        }

        private void OnEvent(object sender, EventArgs eventArgs)
        {
            // A null CommandParameter falls back to the event args, so a parameter bound to a null
            // value also sends the args.
            var parameter = CommandParameter ?? eventArgs;
            if (Command != null && Command.CanExecute(parameter))
                Command.Execute(parameter);
        }
    }
}
