// Stands in for Prism's view-model location (Prism.Mvvm; packages Prism.Forms/Prism.Core, not served here).
using System;
using System.Collections.Generic;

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

        /// <summary>Creates the view model registered for the view and hands it to setDataContext.</summary>
        public static void AutoWireViewModelChanged(object view, Action<object, object> setDataContext)
        {
            if (_viewModels.TryGetValue(view.GetType(), out var viewModelType))
                setDataContext(view, _defaultViewModelFactory(view, viewModelType));
        }
    }
}
