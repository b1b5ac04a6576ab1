/*
 * Swaps three of this view's styles for compact variants when its binding context is a
 * ReportQuestionViewModel in small display mode. The swap happens when the binding context
 * changes, and a flag stops it from repeating once it has succeeded.
 */
using System;
using System.Linq;
using MobileApp.ViewModels.ReportQuestions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MobileApp.Views.ContentViews
{
    [XamlCompilation (XamlCompilationOptions.Compile)]
    public partial class MultichoicePickerView : ContentView
    {
        /// <summary>
        /// Set only after all three style keys have been replaced, so later binding context changes
        /// skip the swap.
        /// </summary>
        private bool _minimisedStyles = false;

        public MultichoicePickerView ()
        {
            InitializeComponent ();
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();

            if (BindingContext != null && BindingContext is ReportQuestionViewModel contextViewModel && contextViewModel.DisplayModeSmall && !_minimisedStyles)
            {
                // If any lookup throws, for example on a missing key, the exception is swallowed
                // and the flag stays false. Assignments made before the failure remain in place.
                try
                {
                    var dicts = Resources.MergedDictionaries;
                    // Only the first nested dictionary of the first merged dictionary is edited.
                    // If either is absent, nothing changes and a later context change tries again.
                    var subDicts = dicts.FirstOrDefault()?.MergedDictionaries.FirstOrDefault();
                    if (subDicts != null)
                    {
                        // Each base key is overwritten with the entry stored under its "Min" key.
                        subDicts["QuestionTextLabel"] = subDicts["QuestionTextLabelMin"];
                        subDicts["InputElementBackStack"] = subDicts["InputElementBackStackMin"];
                        subDicts["PickerInputElement"] = subDicts["PickerInputElementMin"];

                        _minimisedStyles = true;

                    }
                }
                catch(Exception)
                {

                }
                
            }
        }
    }
}
