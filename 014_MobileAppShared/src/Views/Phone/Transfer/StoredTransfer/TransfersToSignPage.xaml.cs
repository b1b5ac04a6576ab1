/*
 * A MAUI page that links an interaction exposed by its binding context's beneficiary manager to a
 * bottom sheet. A binding feeds that interaction into a bindable property, and each change of the
 * property moves the page's Requested subscription from the old interaction to the new one. When
 * an interaction is requested, the beneficiary verification warning sheet opens on the dispatcher,
 * and a separate confirm-deletion sheet serves the base page's confirmation step.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;
using MobileApp.Shared.Mvvm;
using MobileApp.Shared.ViewControls.BottomSheet;

namespace MobileApp.Shared.Views.Phone.Transfer.StoredTransfer;

public partial class TransfersToSignPage : BaseContentPage
{
        #region public and internal properties

        public IInteraction? OpenBeneficiaryVerificationWarningInteraction
        {
                // Returns null while nothing is bound or the bound value is not an IInteraction.
                get => (IInteraction?)GetValue(OpenBeneficiaryVerificationWarningInteractionProperty);
                set => SetValue(OpenBeneficiaryVerificationWarningInteractionProperty, value);
        }

        #endregion

        #region constructors

        public TransfersToSignPage()
        {
                InitializeComponent();
        }

        #endregion

        #region overriden methods

        protected override IEnumerable<Element> GetElementsToHideBehindBottomSheet()
        {
                // Only ContentContainer is hidden while a bottom sheet is open.
                return new Element[] { ContentContainer };
        }

        protected override void UpdateBindings()
        {
                base.UpdateBindings();

                // The binding's Source is taken from BindingContext at this call, so the earlier
                // binding is removed before a new one is set.
                RemoveBinding(OpenBeneficiaryVerificationWarningInteractionProperty);
                SetBinding(OpenBeneficiaryVerificationWarningInteractionProperty, new Binding
                {
                        Source = BindingContext,
                        Path = $"{nameof(ViewModels.Transfer.StoredTransfer.TransfersToSignViewModel.BeneficiaryManager)}.{nameof(Managers.IBeneficiaryManager.OpenBeneficiaryVerificationWarningInteraction)}"
                });
        }

        protected override async Task OpenConfirmationBottomSheet()
        {
                await BstConfirmDeletion.OpenSheet();
        }

        #endregion

        #region private and protected methods

        private static void OnOpenBeneficiaryVerificationWarningInteractionPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
                TransfersToSignPage? instance = bindable as TransfersToSignPage;

                if (instance == null)
                {
                        return;
                }

                // Detaching the handler from a replaced interaction stops it from opening the
                // sheet on this page.
                if (oldValue is IInteraction oldInteraction)
                {
                        oldInteraction.Requested -= instance.OnOpenBeneficiaryVerificationWarning;
                }

                if (newValue is IInteraction newInteraction)
                {
                        newInteraction.Requested += instance.OnOpenBeneficiaryVerificationWarning;
                }
        }

        private void OnOpenBeneficiaryVerificationWarning(object? sender, EventArgs e)
        {
                // Opening goes through the dispatcher, and the returned task is discarded, so the
                // handler returns without waiting for the sheet.
                Dispatcher.Dispatch(() => _ = BstBeneficiaryVerificationWarning.OpenSheet());
        }

        #endregion
}
