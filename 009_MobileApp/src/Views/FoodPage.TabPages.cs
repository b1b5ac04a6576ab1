/*
 * Builds the contents of the food page's tabs from the view model's transaction data and keeps the
 * tab buttons and pay button styled for the current theme. Each tab handler marks its own button
 * active, resets the other three to the inactive theme colours, and then awaits the builder for
 * the selected sellMonth. CreateAllPage fills the shared scrollView with a grid of matching rows,
 * or falls back to CreateEmptyPage when nothing matches. MyOnAppearing loads data before showing
 * the first tab, so the builders read an already-filled viewModel.Data.
 */
using System;
using System.Linq;
using Xamarin.Forms;

namespace MobileApp.Views
{
    public partial class FoodPage : ContentPage
    {
        /// <summary>
        /// Tab handler wired to a UI event, so it is async void and nothing awaits it; any
        /// exception thrown by the awaited builder surfaces on the UI context rather than reaching
        /// a caller.
        /// </summary>
        async void ShowDiningroomPage(object sender, EventArgs e)
        {
            // Exactly one of the four top buttons gets the active resource pair; SetAppThemeColor
            // keeps both light and dark variants, so the highlight follows a later theme switch
            // without re-running this handler.
            allPage.SetAppThemeColor(VisualElement.BackgroundColorProperty, (Color)Application.Current.Resources["Food_TopBtn_light"], (Color)Application.Current.Resources["Food_TopBtn_dark"]);
            diningroomPage.SetAppThemeColor(VisualElement.BackgroundColorProperty, (Color)Application.Current.Resources["Food_TopBtn_active_light"], (Color)Application.Current.Resources["Food_TopBtn_active_dark"]);
            buffetPage.SetAppThemeColor(VisualElement.BackgroundColorProperty, (Color)Application.Current.Resources["Food_TopBtn_light"], (Color)Application.Current.Resources["Food_TopBtn_dark"]);
            billReplenishmentPage.SetAppThemeColor(VisualElement.BackgroundColorProperty, (Color)Application.Current.Resources["Food_TopBtn_light"], (Color)Application.Current.Resources["Food_TopBtn_dark"]);

            // sellMonth is read at click time, so the page reflects whichever month is selected at
            // that moment.
            await CreateDiningroomPage(sellMonth);
        }
        async void ShowBillReplenishmentPage(object sender, EventArgs e)
        {
            allPage.SetAppThemeColor(VisualElement.BackgroundColorProperty, (Color)Application.Current.Resources["Food_TopBtn_light"], (Color)Application.Current.Resources["Food_TopBtn_dark"]);
            diningroomPage.SetAppThemeColor(VisualElement.BackgroundColorProperty, (Color)Application.Current.Resources["Food_TopBtn_light"], (Color)Application.Current.Resources["Food_TopBtn_dark"]);
            buffetPage.SetAppThemeColor(VisualElement.BackgroundColorProperty, (Color)Application.Current.Resources["Food_TopBtn_light"], (Color)Application.Current.Resources["Food_TopBtn_dark"]);
            billReplenishmentPage.SetAppThemeColor(VisualElement.BackgroundColorProperty, (Color)Application.Current.Resources["Food_TopBtn_active_light"], (Color)Application.Current.Resources["Food_TopBtn_active_dark"]);
            
                await CreateBillReplenishmentPage(sellMonth);
        }
        async void ShowBuffetPage(object sender, EventArgs e)
        {
            allPage.SetAppThemeColor(VisualElement.BackgroundColorProperty, (Color)Application.Current.Resources["Food_TopBtn_light"], (Color)Application.Current.Resources["Food_TopBtn_dark"]);
            diningroomPage.SetAppThemeColor(VisualElement.BackgroundColorProperty, (Color)Application.Current.Resources["Food_TopBtn_light"], (Color)Application.Current.Resources["Food_TopBtn_dark"]);
            buffetPage.SetAppThemeColor(VisualElement.BackgroundColorProperty, (Color)Application.Current.Resources["Food_TopBtn_active_light"], (Color)Application.Current.Resources["Food_TopBtn_active_dark"]);
            billReplenishmentPage.SetAppThemeColor(VisualElement.BackgroundColorProperty, (Color)Application.Current.Resources["Food_TopBtn_light"], (Color)Application.Current.Resources["Food_TopBtn_dark"]);
            
                await CreateBuffetPage(sellMonth);
        }

        /// <summary>
        /// Shared fallback used when a tab has nothing to show; it replaces whatever the scroll
        /// view held before.
        /// </summary>
        void CreateEmptyPage(ScrollView contentPage)
        {
            // Centring here is undone by CreateAllPage, which sets Start alignment before placing
            // a real table into the same scroll view.
            contentPage.VerticalOptions = new LayoutOptions(LayoutAlignment.Center, true);
            contentPage.Content = AppSetting.GetStackPageNotLoad("Нет данных \uF119");
        }

        /// <summary>
        /// The mount parameter is a month number from 1 to 12, compared against
        /// ProcessingDate.Month; the year compared is the chosen sellYear.
        /// </summary>
        void CreateAllPage(int mount)
        {
            // Set once any item passes the filter; it decides between showing the table and the
            // empty page.
            bool flag = false;
            // Row 0 holds the header; each matching item later appends two rows, so the row count
            // is always 1 + 2 × items.
            var stackLayout = new Grid()
            {
                RowDefinitions =
                {
                    new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) },
                }, ColumnDefinitions =
                {
                    new ColumnDefinition { Width = new GridLength(2.4, GridUnitType.Star) },
                    new ColumnDefinition { Width = new GridLength(1.9, GridUnitType.Star) },
                    new ColumnDefinition { Width = new GridLength(1.8, GridUnitType.Star) },
                    new ColumnDefinition { Width = new GridLength(1.6, GridUnitType.Star) },
                    new ColumnDefinition { Width = new GridLength(1.4, GridUnitType.Star) }
                }
            };

            stackLayout.Children.Add(new Label { Text = "Тип",  Style = (Style)Application.Current.Resources["Food_table_title"] }, 0, 0);
            stackLayout.Children.Add(new Label { Text = "Дата", Style = (Style)Application.Current.Resources["Food_table_title"] }, 1, 0);
            stackLayout.Children.Add(new Label { Text = "Стоимость", Style = (Style)Application.Current.Resources["Food_table_title"], HorizontalTextAlignment = TextAlignment.Center}, 2, 0);
            stackLayout.Children.Add(new Label { Text = "Субсидии", Style = (Style)Application.Current.Resources["Food_table_title"], HorizontalTextAlignment = TextAlignment.Center }, 3, 0);
            stackLayout.Children.Add(new Label { Text = "Итог", Style = (Style)Application.Current.Resources["Food_table_title"], HorizontalTextAlignment = TextAlignment.Center }, 4, 0);
            

            // Starts at 1 because row 0 is taken by the header. For the first item the separator
            // goes to row 1 and the content to row 2, leaving index at 3; the second item then
            // uses rows 3 and 4.
            int index = 1;
            foreach (var month in viewModel.Data)
            {
                // Rows are filtered by month number and the chosen year, ordered by date within
                // each outer group.
                foreach (var value in month.MyItem.Where(x => x.ProcessingDate.Month == mount && x.ProcessingDate.Year == sellYear).OrderBy(x => x.ProcessingDate))
                {
                    flag = true;

                    // Thin fixed-height row that holds only the separator line added below.
                    stackLayout.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Absolute) });

                    // index begins at 1 and only grows, so this branch runs for every item and
                    // each row gets a separator spanning all five columns.
                    if (index != 0)
                    {
                        BoxView line_top = new BoxView
                        {
                            Color = Color.LightGray,
                        };
                        stackLayout.Children.Add(line_top, 0, index++);
                        Grid.SetColumnSpan(line_top, stackLayout.ColumnDefinitions.Count);
                    }
                    else
                        index++;

                    stackLayout.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) });

                    // A positive Sum marks a top-up row: only the type, date and total columns are
                    // filled, and the cost and subsidy cells stay empty.
                    if (value.Sum > 0)
                    {
                        stackLayout.Children.Add(new Label { Text = "Пополнение", VerticalTextAlignment = TextAlignment.Center, Style = (Style)Application.Current.Resources["Food_table_content"], MaxLines = 1, LineBreakMode = LineBreakMode.TailTruncation }, 0, index);
                        stackLayout.Children.Add(new Label { Text = value.ProcessingDate.ToString("dd.MM.yy"), VerticalTextAlignment = TextAlignment.Center, Style = (Style)Application.Current.Resources["Food_table_content"] }, 1, index);
                        // The total is Sum + Subsidy, coloured by sign, so for example Sum 200 and
                        // Subsidy 0 shows "200 ₽" in the positive colour.
                        stackLayout.Children.Add(new Label { Text = (value.Sum + value.Subsidy).ToString() + " ₽", HorizontalTextAlignment = TextAlignment.Center, VerticalTextAlignment = TextAlignment.Center, TextColor = GetColor(value.Sum + value.Subsidy), FontSize = 12 }, 4, index);
                    }
                    else
                    {
                        // Among non-positive rows, a CardId picks "Буфет" and a null CardId picks
                        // "Столовая".
                        if (value.CardId != null)
                            stackLayout.Children.Add(new Label { Text = "Буфет", VerticalTextAlignment = TextAlignment.Center, Style = (Style)Application.Current.Resources["Food_table_content"] }, 0, index);
                        else
                            stackLayout.Children.Add(new Label { Text = "Столовая", VerticalTextAlignment = TextAlignment.Center, Style = (Style)Application.Current.Resources["Food_table_content"] }, 0, index);

                        stackLayout.Children.Add(new Label { Text = value.ProcessingDate.ToString("dd.MM.yy"), VerticalTextAlignment = TextAlignment.Center, Style = (Style)Application.Current.Resources["Food_table_content"] }, 1, index);

                        // Cost and subsidy are wrapped in StackLayouts, so unlike the type, date
                        // and total labels they are not vertically centred in their cells.
                        var stack1 = new StackLayout();
                        var stack2 = new StackLayout();

                        stack1.Children.Add(new Label { Text = value.Sum.ToString() + " ₽", HorizontalTextAlignment = TextAlignment.Center, TextColor = GetColor(value.Sum), FontSize = 12 });
                        stackLayout.Children.Add(stack1, 2, index);
                        // Subsidy is always drawn in green whatever its sign; only the cost and
                        // total use GetColor. For example, Sum −150 with Subsidy 50 shows −150 in
                        // the negative colour, 50 in green and a total of −100 in the negative
                        // colour.
                        stack2.Children.Add(new Label { Text = value.Subsidy.ToString() + " ₽", HorizontalTextAlignment = TextAlignment.Center, TextColor = Color.Green, FontSize = 12 });
                        stackLayout.Children.Add(stack2, 3, index);
                        stackLayout.Children.Add(new Label { Text = (value.Sum + value.Subsidy).ToString() + " ₽", HorizontalTextAlignment = TextAlignment.Center, VerticalTextAlignment = TextAlignment.Center, TextColor = GetColor(value.Sum + value.Subsidy), FontSize = 12 }, 4, index);
                    }

                   

                    index++;
                }
            }
            if (flag)
            {
                // Resets the alignment a previous empty page may have set to Center, so the table
                // starts at the top.
                scrollView.VerticalOptions = new LayoutOptions(LayoutAlignment.Start, true);
                scrollView.Content = stackLayout;
            }
            else
                CreateEmptyPage(scrollView);
        }

        /// <summary>
        /// The sign of the amount decides the colour: positive and negative values get fixed
        /// colours in either theme, and only zero falls back to a theme-dependent text colour.
        /// </summary>
        Color GetColor(double summ)
        {
            var Theme = Application.Current.RequestedTheme;
            var color = Color.Black;
            // With an unspecified theme neither branch runs and zero amounts stay black.
            if (Theme == OSAppTheme.Dark)
            {
                color = Color.FromHex("#C0C0C0");
            }
            else if (Theme == OSAppTheme.Light)
            {
                color = Color.Black;
            }

            // The theme lookup above only matters when summ is exactly zero.
            if (summ > 0)
                return Color.FromHex("#006400");
            else if (summ < 0)
                return Color.FromHex("#A52A2A");
            else
                return color;

        }

        /// <summary>
        /// Visibility follows ePayButton alone; styling and enabling happen only when the button is
        /// meant to be shown.
        /// </summary>
        void ShowPayButton()
        {
            // When ePayButton is false the colours and IsEnabled are left as they were, and the
            // button is only hidden at the end.
            if (ePayButton)
            {
                // With a network available the button gets the theme background and is enabled.
                // Under an unspecified theme the background is left unchanged but the button is
                // still enabled.
                if (AppSetting.activeNetwork)
                {
                    if (Application.Current.RequestedTheme == OSAppTheme.Dark)
                    {
                        payButton.BackgroundColor = (Color)Application.Current.Resources["payButton_color_dark"];
                    }
                    else if (Application.Current.RequestedTheme == OSAppTheme.Light)
                    {
                        payButton.BackgroundColor = (Color)Application.Current.Resources["payButton_color_light"];
                    }
                    payButton.IsEnabled = true;
                }
                else
                {
                    // Offline, the grey background and disabled state apply in any theme, while
                    // the label colour changes only for light or dark. The online branch never
                    // touches payLabel, so the label keeps this colour after the network returns.
                    payButton.BackgroundColor = Color.LightGray;
                    if (Application.Current.RequestedTheme == OSAppTheme.Dark)
                    {
                        payLabel.TextColor = (Color)Application.Current.Resources["primary_text_dark"];
                    }
                    else if (Application.Current.RequestedTheme == OSAppTheme.Light)
                    {
                        payLabel.TextColor = (Color)Application.Current.Resources["primary_text_light"];
                    }

                    payButton.IsEnabled = false;
                }
            }
            // Runs in every case, after any styling above.
            payButton.IsVisible = ePayButton;
        }

        /// <summary>
        /// Public async void entry point meant to be called when the page appears. Callers cannot
        /// await it, so control returns to them before loading finishes.
        /// </summary>
        public async void MyOnAppearing()
        {
            AppSetting.Get.SendLog("Страница-Питание");
            // Must complete before ShowAllPage so that the table is built from freshly loaded
            // viewModel.Data rather than stale or empty data.
            await viewModel.LoadFromGetawey();
            ShowAllPage(null, null);
        }
    }
}
