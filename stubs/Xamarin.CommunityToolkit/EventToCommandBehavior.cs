// Stand-in for Xamarin.CommunityToolkit (assembly Xamarin.CommunityToolkit): the EventToCommandBehavior, reachable
// from XAML under the toolkit's schema URL.
using System;
using System.Reflection;
using System.Windows.Input;
using Xamarin.Forms;

[assembly: XmlnsDefinition("http://xamarin.com/schemas/2020/toolkit", "Xamarin.CommunityToolkit.Behaviors")]

namespace Xamarin.CommunityToolkit.Behaviors
{
    /// <summary>Runs Command with the event's args when the named event of the view fires.</summary>
    public class EventToCommandBehavior : Behavior<VisualElement>
    {
        /// <summary>
        /// EventName is read once, at attach; the toolkit re-hooks the event when EventName changes
        /// later.
        /// </summary>
        public static readonly BindableProperty EventNameProperty =
            BindableProperty.Create(nameof(EventName), typeof(string), typeof(EventToCommandBehavior));

        public static readonly BindableProperty CommandProperty =
            BindableProperty.Create(nameof(Command), typeof(ICommand), typeof(EventToCommandBehavior));

        private EventInfo _eventInfo;
        private Delegate _handler;
        private VisualElement _view;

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

        protected override void OnAttachedTo(VisualElement bindable)
        {
            base.OnAttachedTo(bindable);
            _view = bindable;
            BindingContext = bindable.BindingContext;
            bindable.BindingContextChanged += OnViewBindingContextChanged;
            _eventInfo = bindable.GetType().GetRuntimeEvent(EventName)
                ?? throw new ArgumentException($"{bindable.GetType().Name} has no event '{EventName}'.");
            _handler = GetType().GetTypeInfo().GetDeclaredMethod(nameof(OnTriggerHandled)).CreateDelegate(_eventInfo.EventHandlerType, this);
            _eventInfo.AddEventHandler(bindable, _handler);
        }

        protected override void OnDetachingFrom(VisualElement bindable)
        {
            _eventInfo?.RemoveEventHandler(bindable, _handler);
            bindable.BindingContextChanged -= OnViewBindingContextChanged;
            _view = null;
            base.OnDetachingFrom(bindable);
        }

        private void OnViewBindingContextChanged(object sender, EventArgs e) => BindingContext = _view.BindingContext;

        private void OnTriggerHandled(object sender, EventArgs eventArgs)
        {
            // The raw event args always go to the command; the toolkit's behavior also offers
            // CommandParameter and EventArgsConverter, missing here.
            if (Command?.CanExecute(eventArgs) ?? false)
                Command.Execute(eventArgs);
        }
    }
}
