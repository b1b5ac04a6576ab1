// Stands in for Prism's view-model location (Prism.Mvvm; packages Prism.Forms/Prism.Core, not served here).
using System;
using System.Collections.Generic;
using Xamarin.Forms;

namespace Prism.Mvvm
{
    /// <summary>Maps views to their view-model types and creates the view model when a view is auto-wired.</summary>
    public static class ViewModelLocationProvider
    {
        private static readonly Dictionary<Type, Type> _viewModels = new Dictionary<Type, Type>();
        private static Func<object, Type, object> _defaultViewModelFactory = (view, type) => Activator.CreateInstance(type);

        public static void Register(Type viewType, Type viewModelType) => _viewModels[viewType] = viewModelType;

        /// <summary>The factory gets the view and the view-model type (the application's container resolves it).</summary>
        public static void SetDefaultViewModelFactory(Func<object, Type, object> factory) => _defaultViewModelFactory = factory;

        /// <summary>The registered type, else by convention: namespace "…Views" becomes "…ViewModels", name "XPage"/"X" gets "ViewModel".</summary>
        public static Type GetViewModelType(Type viewType)
        {
            if (_viewModels.TryGetValue(viewType, out var registered))
                return registered;
            var name = viewType.FullName.Replace(".Views.", ".ViewModels.");
            var suffix = name.EndsWith("View") ? "Model" : "ViewModel";
            return viewType.Assembly.GetType(name + suffix);
        }

        public static void AutoWireViewModelChanged(object view, Action<object, object> setDataContext)
        {
            var viewModelType = GetViewModelType(view.GetType());
            if (viewModelType == null)
                return;
            setDataContext(view, _defaultViewModelFactory(view, viewModelType));
        }
    }

    /// <summary>Setting AutowireViewModel to true on a page creates its view model and makes it the BindingContext.</summary>
    public static class ViewModelLocator
    {
        public static readonly BindableProperty AutowireViewModelProperty =
            BindableProperty.CreateAttached("AutowireViewModel", typeof(bool?), typeof(ViewModelLocator), null, propertyChanged: OnAutowireViewModelChanged);

        public static bool? GetAutowireViewModel(BindableObject bindable) => (bool?)bindable.GetValue(AutowireViewModelProperty);

        public static void SetAutowireViewModel(BindableObject bindable, bool? value) => bindable.SetValue(AutowireViewModelProperty, value);

        private static void OnAutowireViewModelChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (newValue is bool autowire && autowire)
                ViewModelLocationProvider.AutoWireViewModelChanged(bindable, (view, viewModel) => ((BindableObject)view).BindingContext = viewModel);
        }
    }
}
