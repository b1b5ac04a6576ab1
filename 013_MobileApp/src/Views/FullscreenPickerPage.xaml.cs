/*
 * Shows a picker whose view model is the binding context, and pops this page off the modal stack
 * when that view model asks to be dismissed.
 */
using MobileApp.ViewModels;
using System;
using Xamarin.Forms;

namespace MobileApp.Views
{
    public partial class FullscreenPickerPage : ContentPage
    {
        public FullscreenPickerPage(FullscreenPickerViewModel vm)
        {
            InitializeComponent();
            BindingContext = vm;
            vm.DismissPickerRequested += Vm_DismissPickerRequested;
        }

        private void Vm_DismissPickerRequested(object sender, EventArgs e)
        {
            if (BindingContext != null)
            {
                // If the binding context has been replaced by another type, the cast gives null
                // and the handler stays attached.
                FullscreenPickerViewModel castedVm = BindingContext as FullscreenPickerViewModel;
                if (castedVm != null)
                {
                    // Detaching before popping means a second dismiss request from this view model
                    // does not call PopModalAsync again.
                    castedVm.DismissPickerRequested -= Vm_DismissPickerRequested;
                }
            }
            
            // Have the view dismiss itself.
            Navigation.PopModalAsync();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
        }
    }
}
