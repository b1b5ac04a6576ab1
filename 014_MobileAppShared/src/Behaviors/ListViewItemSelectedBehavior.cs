/*
 * Turns a ListView's item selection into an ICommand call. Once attached, each ItemSelected event
 * is passed through Converter, and the result becomes the command parameter, executed only if
 * CanExecute agrees. Attach and detach add and remove the same two list handlers. Whenever the
 * list's BindingContext changes it is copied onto the behavior, so the Command and Converter
 * bindings resolve against the list's view model.
 */
using System;
using System.Windows.Input;
using Xamarin.Forms;

namespace MobileApp.Shared.Behaviors
{
    [Xamarin.Forms.Xaml.XamlCompilation(Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
    public class ListViewItemSelectedBehavior : Behavior<ListView>
    {
        public static readonly BindableProperty CommandProperty = BindableProperty.Create("Command", typeof(ICommand), typeof(ListViewItemSelectedBehavior));

        /// <summary>
        /// Receives the raw SelectedItemChangedEventArgs and returns the command parameter; it is
        /// called with target type object and no parameter or culture.
        /// </summary>
        public static readonly BindableProperty InputConverterProperty = BindableProperty.Create("Converter", typeof(IValueConverter), typeof(ListViewItemSelectedBehavior), null);

        public ICommand Command
        {
            get { return (ICommand)GetValue(CommandProperty); }
            set { SetValue(CommandProperty, value); }
        }

        public IValueConverter Converter
        {
            get { return (IValueConverter)GetValue(InputConverterProperty); }
            set { SetValue(InputConverterProperty, value); }
        }

        public ListView AssociatedObject { get; private set; }

        protected override void OnAttachedTo(ListView bindable)
        {
            base.OnAttachedTo(bindable);
            AssociatedObject = bindable;
            bindable.BindingContextChanged += OnBindingContextChanged;
            bindable.ItemSelected += OnListViewItemSelected;
        }

        protected override void OnDetachingFrom(ListView bindable)
        {
            base.OnDetachingFrom(bindable);
            bindable.BindingContextChanged -= OnBindingContextChanged;
            bindable.ItemSelected -= OnListViewItemSelected;
            AssociatedObject = null;
        }

        void OnBindingContextChanged(object sender, EventArgs e)
        {
            OnBindingContextChanged();
        }

        void OnListViewItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            // With no command bound, selections are ignored and the converter is not called.
            if (Command == null)
            {
                return;
            }

            var itemSelectedArgument = Converter.Convert(e, typeof(object), null, null);

            if (Command.CanExecute(itemSelectedArgument))
            {
                Command.Execute(itemSelectedArgument);
            }
        }

        /// <summary>
        /// Behaviors do not take their ListView's binding context by themselves, so copying it here
        /// lets the bindings on this behavior resolve; the list's BindingContextChanged handler
        /// calls this.
        /// </summary>
        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            BindingContext = AssociatedObject.BindingContext;
        }
    }
}
