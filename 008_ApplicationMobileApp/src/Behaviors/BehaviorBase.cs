/*
 * Generic Xamarin.Forms behavior base. It remembers the element it is attached to and copies that
 * element's BindingContext onto itself, so bindings declared on the behavior resolve against the
 * same source. It subscribes to the element's BindingContextChanged on attach and unsubscribes on
 * detach.
 */
using System;
using Xamarin.Forms;

namespace Application.MobileApp.Behaviors
{
    public class BehaviorBase<T> : Behavior<T> where T : BindableObject
    {
        public T AssociatedObject { get; private set; }

        protected override void OnAttachedTo(T bindable)
        {
            base.OnAttachedTo(bindable);
            AssociatedObject = bindable;

            if (bindable.BindingContext != null)
            {
                BindingContext = bindable.BindingContext;
            }

            bindable.BindingContextChanged += OnBindingContextChanged;
        }

        protected override void OnDetachingFrom(T bindable)
        {
            base.OnDetachingFrom(bindable);
            // The handler is removed before AssociatedObject is cleared, so no later context
            // change runs against a null element.
            bindable.BindingContextChanged -= OnBindingContextChanged;
            AssociatedObject = null;
        }

        private void OnBindingContextChanged(object sender, EventArgs e)
        {
            OnBindingContextChanged();
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();

            // Reads from AssociatedObject, so this needs the behavior to be attached.
            BindingContext = AssociatedObject.BindingContext;
        }
    }
}
