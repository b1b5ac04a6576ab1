/*
 * Lists the subscriptions from the binding context in a single-choice list inside a bottom sheet.
 * Picking one runs the profile view model's ChangeSubscriptionCommand with the chosen
 * subscription. The selection is cleared right after, so the list acts as a set of buttons rather
 * than holding a choice.
 */
using MobileApp.Shared.ViewControls.BottomSheet;
using ZalriFen.Frontend.Shared.Modules.UserAccount.Models;

namespace MobileApp.Shared.ViewControls.Profile.BottomSheet;

/// <summary>
/// The sheet of the profile tab listing the user's subscriptions; choosing one runs the view
/// model's ChangeSubscriptionCommand with it.
/// </summary>
public class UserAccountSelectionControl : BottomSheetContentControl
{
    public UserAccountSelectionControl()
    {
        var list = new CollectionView
        {
            SelectionMode = SelectionMode.Single,
            ItemTemplate = new DataTemplate(() =>
            {
                var name = new Label { FontAttributes = FontAttributes.Bold };
                name.SetBinding(Label.TextProperty, new Binding(nameof(UserAccountSelectionModel.UserAccountName)));
                var description = new Label();
                description.SetBinding(Label.TextProperty, new Binding(nameof(UserAccountSelectionModel.UserAccountDescription)));
                return new VerticalStackLayout { Padding = new Thickness(0, 8), Children = { name, description } };
            })
        };
        list.SetBinding(ItemsView.ItemsSourceProperty, new Binding("Subscriptions"));
        list.SelectionChanged += (_, e) =>
        {
            // The command is taken only when the binding context is a ProfileViewModel; with any
            // other context a choice does nothing but clear the selection.
            var command = (BindingContext as ViewModels.Main.ProfileViewModel)?.ChangeSubscriptionCommand;
            if (e.CurrentSelection.FirstOrDefault() is UserAccountSelectionModel subscription && command?.CanExecute(subscription) == true)
            {
                command.Execute(subscription);
            }

            // Clearing raises SelectionChanged again with an empty selection, which fails the type
            // check and does nothing; it also lets the same subscription be picked twice in a row.
            list.SelectedItem = null;
        };
        var title = new Label { Text = Localization.AppResources.accessibility_profile_switch_subscription_label, FontSize = 18, FontAttributes = FontAttributes.Bold };
        Content = new VerticalStackLayout { Spacing = 12, Children = { title, list } };
    }
}
