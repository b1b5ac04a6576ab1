/*
 * Shows the account consents page; on iOS only, its XAML empty state starts in fetching mode and
 * leaves it when the binding context's ForceSpinnerDeactivation interaction raises Requested.
 * UpdateBindings binds the bindable property to the current BindingContext, and the property's
 * change callback moves the Requested subscription to the new interaction.
 */
using LocalizationResourceManager.Maui;
using MobileApp.Shared.Mvvm;
using MobileApp.Shared.Utils;

namespace MobileApp.Shared.Views.Phone.Accounts.Details.Actions.Consents;

public partial class AccountDetailActionConsentsListPage : BaseContentPage
{
  #region Dependency Properties

  public static readonly BindableProperty ForceSpinnerDeactivationInteractionProperty =
    BindableProperty.Create(nameof(ForceSpinnerDeactivation), typeof(IInteraction), typeof(AccountDetailActionConsentsListPage),
      propertyChanged: OnForceSpinnerDeactivationInteractionPropertyChanged);

  #endregion

  /// <summary>
  /// Assigned only on iOS, so it stays null on other platforms.
  /// </summary>
  private MobileApp.Shared.ViewControls.Common.EmptyState emptyState;

  public override string ViewModelName => "AccountDetailActionConsentsViewModel";

  public IInteraction ForceSpinnerDeactivation
  {
    get => (IInteraction) GetValue(ForceSpinnerDeactivationInteractionProperty);
    set => SetValue(ForceSpinnerDeactivationInteractionProperty, value);
  }
  
  //---------------------------------------------------------------------------

  public AccountDetailActionConsentsListPage()
  {
    InitializeComponent();
    if (DeviceInfo.Current.Platform == DevicePlatform.iOS)
    {
      emptyState = ConsentListPage;
      emptyState.IsFetching = true;
    }
  }

  //---------------------------------------------------------------------------

  protected override void UpdateBindings()
  {
    base.UpdateBindings();
    // Dropping the old binding first keeps only one binding, to the current BindingContext.
    RemoveBinding(ForceSpinnerDeactivationInteractionProperty);
    SetBinding(ForceSpinnerDeactivationInteractionProperty, new Binding { Source = BindingContext, Path = "ForceSpinnerDeactivation" });
  }

  #region Dependency Properties Callbacks

  private static void OnForceSpinnerDeactivationInteractionPropertyChanged(BindableObject bindable, object oldValue, object newValue)
  {
    if (bindable is not AccountDetailActionConsentsListPage page) return;
    // Unsubscribing from the old interaction stops it from clearing the spinner and from holding a
    // delegate to this page.
    if (oldValue is IInteraction oldInteraction) oldInteraction.Requested -= page.OnForceSpinnerDeactivation;
    if (newValue is IInteraction newInteraction) newInteraction.Requested += page.OnForceSpinnerDeactivation;
  }

  #endregion

  #region Event Handlers

  private void OnForceSpinnerDeactivation(object sender, EventArgs e)
  {
    // On non-iOS platforms emptyState is null, so this does nothing.
    emptyState?.IsFetching = false;
  }
  
  #endregion
}
