/*
 * Code-behind for a page that opens a confirmation bottom sheet and tells its view model when the
 * user nears the end of the scrolled content. Whenever the page's bindings update, the view
 * model's confirmation interaction is bound to a bindable property, and its change handler moves
 * the Requested subscription to the new interaction.
 */
using MobileApp.Shared.ViewModels.Cards.NewCreditCard;
using MobileApp.Shared.Mvvm;
using MobileApp.Shared.ViewControls.BottomSheet;
using DrameLix.Util;

namespace MobileApp.Shared.Views.Phone.Cards.NewCreditCard;


public partial class NewCreditCardInfoPage : BaseContentPage
{

    public NewCreditCardInfoPage()
	{
		InitializeComponent();
        // The behavior gets its own context from DependencyUtils instead of the page's.
        conditionTappedBehavior.BindingContext = DependencyUtils.GetDependency<NewCreditCardInfoViewModel>();
    }

    protected override IEnumerable<Element> GetElementsToHideBehindBottomSheet()
    {
        return new[] { ContentContainer };
    }

    protected override void UpdateBindings()
    {
        base.UpdateBindings();
        // Removing before setting leaves one binding, pointing at the current BindingContext.
        RemoveBinding(OpenNewCardConfirmationInteractionProperty);
        SetBinding(OpenNewCardConfirmationInteractionProperty, new Binding { Source = BindingContext, Path = nameof(OpenNewCardConfirmationInteraction) });
    }

    static void OnOpenNewCardConfirmationInteractionPropertyChanged(BindableObject bindable, object oldValue, object newValue)
    {
        if (bindable is not NewCreditCardInfoPage instance)
        {
            return;
        }
        if (oldValue is IInteraction oldInteraction)
        {
            // Unsubscribing keeps a replaced interaction from opening the sheet again.
            oldInteraction.Requested -= instance.OnOpenNewCardConfirmation;
        }
        if (newValue is IInteraction newInteraction)
        {
            newInteraction.Requested += instance.OnOpenNewCardConfirmation;
        }
    }

    void OnOpenNewCardConfirmation(object sender, EventArgs e)
    {
        // The sheet is opened on a thread-pool task that is not awaited.
        Task.Run(BstNewCardConfirmation.OpenSheet);
    }

    void OnScrolled(object sender, ScrolledEventArgs e)
    {
        if (sender is ScrollView scrollView)
        {
            if (BindingContext is NewCreditCardInfoViewModel viewModel)
            {
                // The height can be zero before layout, so the fixed threshold below is used then.
                if (scrollView.Height > 0)
                {
                    // With content 1500 high and viewport 800, any ScrollY of 600 or more counts.
                    if (e.ScrollY >= scrollView.ContentSize.Height - scrollView.Height - 100)
                    {
                        viewModel.OnScrolledToEnd();
                    }
                }
                else
                {
                    if (e.ScrollY > 450) // a rough estimate that the user has reached the end
                    {
                        viewModel.OnScrolledToEnd();
                    }
                }
            }
        }
    }
}
