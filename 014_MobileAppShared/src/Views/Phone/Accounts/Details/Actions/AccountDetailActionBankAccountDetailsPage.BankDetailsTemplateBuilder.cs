/*
 * Builds the layout for bank account details: a two-row grid whose first row shows a bound Name
 * label and whose second row shows a bound Description label, both styled with fonts and colours
 * read from the application's resource dictionary.
 */
using CommunityToolkit.Maui.Markup;
using MobileApp.Shared;
using MobileApp.Shared.Models.Accounts.Details;
using MobileApp.Shared.ViewModels.Accounts.Details.Actions;

namespace MobileApp.Shared.Views.Phone.Accounts.Details.Actions;

public partial class AccountDetailActionBankAccountDetailsPage : BaseContentPage
{
    private sealed class BankDetailsTemplateBuilder
    {
        /// <summary>
        /// Returns a new Grid on each call. Because the bindings use nameof, their paths are the
        /// plain strings "Name" and "Description", resolved against whatever binding context the
        /// grid receives.
        /// </summary>
        internal object LoadDataTemplate()
        {
            return new Grid
            {
                RowDefinitions = {
                            new RowDefinition { Height = GridLength.Auto },
                            new RowDefinition { Height = GridLength.Auto }
                            },
                RowSpacing = 0,
                Children = {
                                    new Label {
                                        // Resources are looked up when the grid is built, not when
                                        // it is bound. The two labels differ only in their colour
                                        // key and the first label's 4-unit bottom margin.
                                        FontFamily = (string)GetResource("Mulish-700"),
                                      FontSize = 16,
                                      TextColor = (Color)GetResource("Neutral-900")}
                                      .Bind(Label.TextProperty, nameof(Holder.Name))
                                      .Row(0)
                                      .Margin(0, 0, 0, 4)
                                      .FillHorizontal(),

                                    new Label {
                                        FontFamily = (string)GetResource("Mulish-700"),
                                        FontSize = 16,
                                        TextColor = (Color)GetResource("Neutral-700")}
                                        .Bind(Label.TextProperty, nameof(Holder.Description))
                                                        .Row(1)
                                                        .FillHorizontal()
                                    }
            };
        }

        /// <summary>
        /// Reads from the application-wide resources, so Application.Current must already exist
        /// whenever a template is built; the ! operator only suppresses the nullable check.
        /// </summary>
        private static object GetResource(string key)
        {
            return Application.Current!.Resources[key];
        }
    }
}
