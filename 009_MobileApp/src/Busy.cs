/*
 * Marks a view model busy for the life of a using block: construction sets IsBusy and Dispose
 * clears it, both queued onto the main thread.
 */
using System;

using Xamarin.Forms;

namespace MobileApp
{
    public class Busy : IDisposable
	{
		readonly BaseViewModel _viewModel;
        readonly object _sync = new object();

        public Busy(BaseViewModel viewModel)
		{
			_viewModel = viewModel;
			Device.BeginInvokeOnMainThread(() => { lock (_sync) { _viewModel.IsBusy = true; } });
		}

		public void Dispose()
		{
            Device.BeginInvokeOnMainThread(() => { lock (_sync) { _viewModel.IsBusy = false; } });
		}
	}
}
