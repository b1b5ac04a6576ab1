/*
 * Lays out the transfer entry page, sets the order screen readers use for its controls, and links
 * view model interactions to actions on the page. UpdateBindings binds two IInteraction properties
 * to the current binding context. Their changed callbacks move the Requested handler from the old
 * interaction object to the new one, so a request either unfocuses the amount control or opens the
 * beneficiary verification warning sheet. Each time the page appears, the reading order is rotated
 * so that the first field not yet filled in is read first.
 */
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using MobileApp.Shared.Attributes;
using MobileApp.Shared.Models.Transfer;
using MobileApp.Shared.Mvvm;
using MobileApp.Shared.ViewModels.Transfer;
using Exception = System.Exception;

namespace MobileApp.Shared.Views.Phone.Transfer;

public partial class TransferOverviewPage : BaseContentPage
{
    /// <summary>
    /// The view model's interaction reaches the page (one way); UpdateBindings rebinds both
    /// properties; the changed callbacks rewire Requested handlers whenever the bound interaction
    /// object changes.
    /// </summary>
    public static readonly BindableProperty UnfocusAmountControlInteractionProperty = BindableProperty.Create(
        nameof(UnfocusAmountControlInteraction),
        typeof(IInteraction),
        typeof(TransferOverviewPage),
        null,
        BindingMode.OneWay,
        propertyChanged: OnUnfocusAmountControlInteractionPropertyChanged);

    public static readonly BindableProperty OpenBeneficiaryVerificationWarningInteractionProperty = BindableProperty.Create(
        nameof(OpenBeneficiaryVerificationWarningInteraction),
        typeof(IInteraction),
        typeof(TransferOverviewPage),
        null,
        BindingMode.OneWay,
        propertyChanged: OnOpenBeneficiaryVerificationWarningInteractionPropertyChanged);

    protected override bool UseSafeArea => false;

    public IInteraction UnfocusAmountControlInteraction
    {
        get => (IInteraction) GetValue(UnfocusAmountControlInteractionProperty);
        set => SetValue(UnfocusAmountControlInteractionProperty, value);
    }

    public IInteraction OpenBeneficiaryVerificationWarningInteraction
    {
        get => (IInteraction) GetValue(OpenBeneficiaryVerificationWarningInteractionProperty);
        set => SetValue(OpenBeneficiaryVerificationWarningInteractionProperty, value);
    }

    /// <summary>
    /// Passes null, so the view model's Init is not called for pages built this way.
    /// </summary>
    public TransferOverviewPage() : this(null)
    {
    }

    public TransferOverviewPage(TransferInit transferInit = null)
    {
        InitializeComponent();
        
        // This starting order includes BeneficiaryVerificationControl, while the order rebuilt in
        // OnAppearing does not.
        SemanticOrderView.ViewOrder =
        [
            AmountControl,
            FromAccountControl,
            ToAccountControl,
            BeneficiaryVerificationControl,
            StatementLabel,
            ExecutionDateLabel,
            NextButton,
            SaveButton,
            CloseButton
        ];

        if (transferInit != null)
        {
            // Init runs only if InitializeComponent has already set a TransferOverviewViewModel as
            // the binding context; otherwise transferInit is ignored.
            if (BindingContext is TransferOverviewViewModel transferOverviewViewModel)
            {
                transferOverviewViewModel.Init(transferInit);
            }
        }
    }

    protected override void OnAppearing()
    {
        base.OnAppearing();

        if (BindingContext is TransferOverviewViewModel transferOverviewViewModel)
        {
            var viewOrder = new List<View>
            {
                AmountControl,
                FromAccountControl,
                ToAccountControl,
                StatementLabel,
                ExecutionDateLabel,
                NextButton,
                SaveButton,
                CloseButton
            };

            // For example, with an amount and source account set but no destination, the count is
            // 2, so the order starts at ToAccountControl and AmountControl and FromAccountControl
            // go to the end.
            var moveCount = DetermineMoveCount(transferOverviewViewModel);
            for (var i = 0; i < moveCount; i++)
            {
                MoveFirstItemToTheBack(viewOrder);
            }

            SemanticOrderView.ViewOrder = viewOrder;
        }
    }

    protected override bool OnBackButtonPressed()
    {
        if (BindingContext is TransferOverviewViewModel transferOverviewViewModel)
        {
            // The flag is set before base handling, and the base result is still returned, so
            // whether the page goes back is left to the base page.
            transferOverviewViewModel.ShouldReset = true;
        }

        return base.OnBackButtonPressed();
    }

    protected override IEnumerable<Element> GetElementsToHideBehindBottomSheet()
    {
        return
        [
            SemanticOrderView
        ];
    }

    protected override void UpdateBindings()
    {
        base.UpdateBindings();
        
        // The old binding is removed before the new one is set, so a rebind replaces it rather
        // than adding a second one. Source is the BindingContext at the moment of the call, so
        // this must run again whenever the context changes.
        RemoveBinding(UnfocusAmountControlInteractionProperty);
        SetBinding(UnfocusAmountControlInteractionProperty, new Binding
        {
            Source = BindingContext,
            Path = nameof(TransferOverviewViewModel.UnfocusAmountControlInteraction)
        });

        RemoveBinding(OpenBeneficiaryVerificationWarningInteractionProperty);
        SetBinding(OpenBeneficiaryVerificationWarningInteractionProperty, new Binding
        {
            Source = BindingContext,
            Path = $"{nameof(TransferOverviewViewModel.TransferManager)}.{nameof(TransferOverviewViewModel.TransferManager.BeneficiaryManager)}.{nameof(TransferOverviewViewModel.TransferManager.BeneficiaryManager.OpenBeneficiaryVerificationWarningInteraction)}"
        });
    }

    private static void OnUnfocusAmountControlInteractionPropertyChanged(BindableObject bindable, object oldValue, object newValue)
    {
        if (bindable is not TransferOverviewPage transferOverviewPage)
        {
            return;
        }

        // Detaching from the old object stops a replaced interaction from still calling this page.
        // A null new value leaves no handler attached.
        if (oldValue is IInteraction oldInteraction)
        {
            oldInteraction.Requested -= transferOverviewPage.OnUnfocusAmountControl;
        }

        if (newValue is IInteraction newInteraction)
        {
            newInteraction.Requested += transferOverviewPage.OnUnfocusAmountControl;
        }
    }

    private void OnUnfocusAmountControl(object sender, EventArgs e)
    {
        AmountControl.Unfocus();
    }

    private static void OnOpenBeneficiaryVerificationWarningInteractionPropertyChanged(BindableObject bindable, object oldValue, object newValue)
    {
        if (bindable is not TransferOverviewPage transferOverviewPage)
        {
            return;
        }

        if (oldValue is IInteraction oldInteraction)
        {
            oldInteraction.Requested -= transferOverviewPage.OnOpenBeneficiaryVerificationWarning;
        }

        if (newValue is IInteraction newInteraction)
        {
            newInteraction.Requested += transferOverviewPage.OnOpenBeneficiaryVerificationWarning;
        }
    }

    private void OnOpenBeneficiaryVerificationWarning(object sender, EventArgs e)
    {
        // The sheet opens on a thread pool task, and the handler returns without waiting for it.
        Task.Run(BeneficiaryVerificationWarningSheet.OpenSheet);
    }

    /// <summary>
    /// Returns how many leading items to rotate, which is the index of the first unfilled field in
    /// OnAppearing's eight-item list. A missing statement gives 3, so StatementLabel comes first. A
    /// complete transfer gives 5, so NextButton comes first, or 6 when an edit id is present, so
    /// SaveButton comes first.
    /// </summary>
    private static int DetermineMoveCount(TransferOverviewViewModel transferOverviewViewModel)
    {
        // A null view model or TransferManager also counts as a zero amount here and returns 0, so
        // later checks only run with a non-null view model.
        if ((transferOverviewViewModel?.TransferManager?.Amount ?? 0) == 0)
        {
            return 0;
        }

        if (transferOverviewViewModel?.TransferManager?.FromAccount == null)
        {
            return 1;
        }

        if (transferOverviewViewModel?.TransferManager?.ToAccount == null &&
            transferOverviewViewModel?.TransferManager?.ToBeneficiary == null &&
            transferOverviewViewModel?.TransferManager?.ToUnknown == null)
        {
            return 2;
        }

        if (string.IsNullOrWhiteSpace(transferOverviewViewModel?.TransferManager?.Statement))
        {
            return 3;
        }

        if (transferOverviewViewModel.TransferManager?.ExecutionDate == null)
        {
            return 4;
        }

        if (!string.IsNullOrWhiteSpace(transferOverviewViewModel?.EditingTransferHashedId))
        {
            return 6;
        }

        return 5;
    }

    private static void MoveFirstItemToTheBack(List<View> viewOrder)
    {
        // First would throw on an empty list, but the only caller passes the fixed eight-item
        // list.
        var firstItem = viewOrder.First();
        viewOrder.Remove(firstItem);
        viewOrder.Add(firstItem);
    }
}
