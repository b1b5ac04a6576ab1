/*
 * Builds a four-card onboarding carousel: WalkThroughPage creates CarouselChild pages numbered 1
 * to 4 and listens on MessagingCenter for messages named "1" to "4" to change the selected card.
 * Each CarouselChild builds its own grid, with a content stack (icon, heading, description, image,
 * dot indicator) and a bottom row holding Skip, a separator, and either Next or Finish. Next sends
 * the following page number as a message, which WalkThroughPage turns into a SelectedItem change.
 * Skip, Finish and the hardware back button all run one command that replaces the application's
 * main page. Card order and message names rely on the page numbers passed at construction lining
 * up with the card count of 4.
 */
using Xamarin.Forms;
using ValtaTra.Engage.Models;
using MobileApp.Resx;
using System;

namespace MobileApp
{

    public class WalkThroughPage : CarouselPage
    {
        /// <summary>
        /// The cards are kept as fields so the MessagingCenter handlers can select the matching
        /// card by reference.
        /// </summary>
        ContentPage first;
        ContentPage second;
        ContentPage third;
        ContentPage fourth;

        public WalkThroughPage()
		{
			// Hides the navigation bar when the carousel sits inside a NavigationPage, so the
			// cards use the full screen.
			NavigationPage.SetHasNavigationBar(this, false);

			Initialize();
		}

		protected void Initialize()
		{
			// The last argument is the page number. It drives the highlighted indicator dot, the
			// message Next sends, and whether the card shows Finish, so it must match the card's
			// position from 1 to 4.
			first = new CarouselChild("estimatedUsage.png", FontAwesome.FAMoney, AppResources.CurrentUsageText, AppResources.CurrentUsageDesc, 1);
			second = new CarouselChild("usageDetails.png", FontAwesome.FABarChartO, AppResources.UsageDetailsText, AppResources.UsageDetailsDesc, 2);
			third = new CarouselChild("invoices.png", FontAwesome.FAFileTextO, AppResources.InvoiceDetailsText, AppResources.InvoiceDesc, 3);
			fourth = new CarouselChild("payments.png", FontAwesome.FACreditCard, AppResources.MakePaymentText, AppResources.MakePaymentDesc, 4);

			// Insertion order sets the swipe order, which has to follow the page numbers for Next
			// to move forward one card.
			Children.Add(first);
			Children.Add(second);
            Children.Add(third);
            Children.Add(fourth);

            // Each subscription maps a message name to a card. For example, pressing Next on card
            // 2 sends "3", and this set of handlers sets SelectedItem to third. The subscription's
            // sender type is ContentPage, which is why CarouselChild casts itself to ContentPage
            // before sending.
            MessagingCenter.Subscribe<ContentPage>(this, "1", (sender) =>
            {
                SelectedItem = first;
            });

            MessagingCenter.Subscribe<ContentPage>(this, "2", (sender) =>
            {
                SelectedItem = second;
            });

            MessagingCenter.Subscribe<ContentPage>(this, "3", (sender) =>
            {
                SelectedItem = third;
            });

            MessagingCenter.Subscribe<ContentPage>(this, "4", (sender) =>
            {
                SelectedItem = fourth;
            });
        }
    }

    /// <summary>
    /// A single walkthrough card that builds its whole view in the constructor. Its buttons either
    /// message the carousel to advance or run a command that leaves the walkthrough.
    /// </summary>
    class CarouselChild : BaseContentPage<BaseViewModel>
    {
        /// <summary>
        /// Grid columns for the Skip button and the Next/Finish button; they are swapped for
        /// right-to-left layouts.
        /// </summary>
        int columnOne;
        int columnTwo;
        /// <summary>
        /// Total number of cards. The card whose pageNumber equals this value shows Finish, and the
        /// indicator draws this many dots.
        /// </summary>
        int pageCount = 4;
        string webImagesUrl = string.Empty;

        /// <summary>
        /// Assigned in CreateNavigationButtons during construction and shared by Skip, Finish and
        /// the back-button override.
        /// </summary>
        public Command NavigateCommand;

        /// <summary>
        ///     Displays the designated title and text on each Walk Thru page card 
        /// </summary>
        /// <param name="image">Image displayed on current card</param>
        /// <param name="iconHeading">Icon displayed on current card</param>
        /// <param name="textHeading">Heading text displayed on current card</param>
        /// <param name="textDescription">Description text displayed on current card</param>
        /// <param name="pageNumber">Integer used to navigate and indicate current user position in walkthrough</param>
        public CarouselChild(String image, string iconHeading, string textHeading, string textDescription, int pageNumber)
        {
            // The cast throws if the "White" resource key is missing or does not hold a Color.
            if (IsOdd(pageNumber))
            {
                BackgroundColor = ((Color)Application.Current.Resources["White"]);
            }
            else
            {
                BackgroundColor = ((Color)Application.Current.Resources["White"]);
            }

            // With RTL, Skip goes in column 1 (right) and the action button in column 0 (left).
            // Any other value, including null, uses the left-to-right order.
            if(ViewModel.LayoutDirection == "RTL")
            {
                columnOne = 1;
                columnTwo = 0;

            }
            else
            {
                
                columnOne = 0;
                columnTwo = 1;
            }

            // The null-conditional guards against a missing Unauthenticated section. webImagesUrl
            // keeps its empty default when the setting is null or empty.
            if (!string.IsNullOrEmpty(App.MobileConfiguration.Unauthenticated?.WebImagesUrl))
            {
                webImagesUrl = App.MobileConfiguration.Unauthenticated.WebImagesUrl;
            }

            var pageWidth = Width;

            // Row 0 takes all remaining height for the content and row 1 sizes to fit the buttons.
            // The two equal star columns hold Skip and Next/Finish.
            Grid parentGrid = new Grid
            {
                RowSpacing = 0,
                ColumnSpacing = 0
            };

            parentGrid.RowDefinitions.Add(new RowDefinition
            {
                Height = new GridLength(1, GridUnitType.Star)
            });

            parentGrid.RowDefinitions.Add(new RowDefinition
            {
                Height = new GridLength(1, GridUnitType.Auto)
            });

            parentGrid.ColumnDefinitions.Add(new ColumnDefinition
            {
                Width = new GridLength(1, GridUnitType.Star)
            });

            parentGrid.ColumnDefinitions.Add(new ColumnDefinition
            {
                Width = new GridLength(1, GridUnitType.Star)
            });

            StackLayout stackLayout = CreateWalkthroughLayout(parentGrid, image, iconHeading, textHeading,  textDescription, pageNumber);

            // The content stack spans both columns so it is centred over the full width rather
            // than over one button column.
            parentGrid.Children.Add(stackLayout, 0, 0);
            Grid.SetColumnSpan(stackLayout, 2);

            // Fills row 1 and also sets NavigateCommand, which OnBackButtonPressed relies on, so
            // this call must happen during construction.
            CreateNavigationButtons(parentGrid, pageNumber);

            Content = parentGrid;
        }

        /// <summary>
        ///     Builds the Content layouts and styling 
        /// </summary>
        /// <param name="parentGrid">First-level container for content display.  Supplies page layering and indicator bar</param>
        /// <param name="imageName">Image name provided from MobileConfiguration that is part of the embedded image files</param>
        /// <param name="textHeading">Heading text displayed on current card</param>
        /// <param name="textDescription">Description text displayed on current card</param>
        /// <param name="pageNumber">Integer used to navigate and indicate current user position in walkthrough</param>
        internal StackLayout CreateWalkthroughLayout(Grid parentGrid, string imageName, string iconHeading, string textHeading, string textDescription, int pageNumber)
        {

            // Children are added in display order: icon, heading, description, divider line,
            // image, then the indicator dots, which EndAndExpand pushes to the bottom.
            StackLayout s = new StackLayout
            {
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Padding = new Thickness(40, 20, 40, 20),
            };

            Label label = new Label
            {
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                Text = iconHeading,
                Style = Application.Current.Resources["IconLabelStyle"] as Style,
            };

            // On iOS the icon label is wrapped in a stack with 20 units of top padding; other
            // platforms add the label directly.
            if (Device.RuntimePlatform == Device.iOS)
            {
                StackLayout iconSL = new StackLayout
                {
                    Padding = new Thickness(0, 20, 0, 0),
                };

                iconSL.Children.Add(label);
                s.Children.Add(iconSL);
            }
            else {

                s.Children.Add(label);
            }

            s.Children.Add(
                  new Label
                  {
                      HorizontalOptions = LayoutOptions.Center,
                      VerticalOptions = LayoutOptions.Start,
                      Text = textHeading,
                      TextColor = (Color)Application.Current.Resources["PrimaryThemeLight"],
                      Style = Application.Current.Resources["LabelHeadingStyle"] as Style,
                  });

            s.Children.Add(
                new Label
                {
                    HorizontalOptions = LayoutOptions.Center,
                    VerticalOptions = LayoutOptions.Start,
                    Text = textDescription,
                    TextColor = (Color)Application.Current.Resources["PrimaryThemeLight"],
                    Style = Application.Current.Resources["LabelDescriptionStyle"] as Style,
                    HorizontalTextAlignment = TextAlignment.Center
                });

            s.Children.Add(
                new BoxView
                {
                    HorizontalOptions = LayoutOptions.CenterAndExpand,
                    VerticalOptions = LayoutOptions.StartAndExpand,
                    Style = Application.Current.Resources["BoxViewLineLightGray"] as Style,
                });

            //Local static file images for demo and initial conversion 
            Image si = new Image
            {
                Margin = new Thickness(20, 0, 0, 0),
                HeightRequest = Device.Idiom == TargetIdiom.Tablet ? 350 : 175,
                WidthRequest = Device.Idiom == TargetIdiom.Tablet ? 350 : 175,
                Source = imageName,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };

            // The image source is the file name passed in by WalkThroughPage. The requested size
            // is 350 on tablets and 175 on other devices.
            s.Children.Add(si);

            s.Children.Add(CarouselPageIndicator(pageNumber));

            return s;
        }

        /// <summary>
        ///     Used to append and populate Next, Skip/Finish and indicator bar to the content bottom layer
        /// </summary>
        /// <param name="parentGrid">First-level container for content display.  Supplies page layering and indicator bar</param>
        /// <param name="pageNumber">Integer used to navigate and indicate current user position in walkthrough</param>
        internal void CreateNavigationButtons(Grid parentGrid, int pageNumber)
        {

            // A null or empty Settings.SelectedId sends the user to the customer account list;
            // otherwise they go straight to RootPage. In both cases the walkthrough is left by
            // replacing MainPage rather than by pushing a page.
            if (string.IsNullOrEmpty(Settings.SelectedId))
            {
                NavigateCommand = new Command(() => App.Current.MainPage = new CustomerAccountListPage());
            }
            else
            {
                NavigateCommand = new Command(() => App.Current.MainPage = new RootPage());
            }
            Button skipButton = new Button
            {
                Style = Application.Current.Resources["ButtonPrimaryLight"] as Style,
                Text = AppResources.SkipWalkthroughText,
                Command = NavigateCommand
            };

            // Skip sits in the bottom row, in the column chosen for the layout direction.
            parentGrid.Children.Add(skipButton);
            Grid.SetRow(skipButton, 1);
            Grid.SetColumn(skipButton, columnOne);

            BoxView separator = new BoxView
            {
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                Style = Application.Current.Resources["VerticalLineMediumGray"] as Style,
            };

            // The separator spans both columns and is centred, so it falls between the two
            // buttons.
            parentGrid.Children.Add(separator);

            Grid.SetRow(separator, 1);
            Grid.SetColumnSpan(separator, 2);

            Button actionButton;

            // Only the card whose number equals pageCount (4) gets Finish, bound to the same
            // command as Skip; earlier cards get Next.
            if (pageCount == pageNumber)
            {
                actionButton = new Button
                {
                    Style = Application.Current.Resources ["ButtonPrimaryLight"] as Style,
                    Text = AppResources.FinishText,   
                    Command = NavigateCommand
                };
                parentGrid.Children.Add(actionButton);
                Grid.SetRow(actionButton, 1);
                Grid.SetColumn(actionButton, columnTwo);
            }
            else
            {
                actionButton = new Button
                {
                    Style = Application.Current.Resources["ButtonPrimaryLight"] as Style,
                    Text = AppResources.NextText,
                };

                // The handler captures pageNumber, so card 1 sends "2", card 2 sends "3", and card
                // 3 sends "4", each matching one of the carousel's subscriptions.
                actionButton.Clicked +=  (sender, e) =>
                {
                    MessagingCenter.Send((ContentPage)this, (pageNumber + 1).ToString());
                };
                parentGrid.Children.Add(actionButton);
                Grid.SetRow(actionButton, 1);
                Grid.SetColumn(actionButton, columnTwo);
            }

        }

        /// <summary>
        ///     Builds the indicator bar showing the current user position in the walkthrough
        /// </summary>
        /// <param name="pageNumber">Integer used to navigate and indicate current user position in walkthrough</param>
        internal StackLayout CarouselPageIndicator(int pageNumber)
        {

            StackLayout sI = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.EndAndExpand
            };

            // A pageNumber above pageCount returns an empty stack. Zero or negative numbers still
            // draw four dots, with none highlighted.
            if (pageCount >= pageNumber)
            {
                // Draws dots 1 through pageCount. For example, pageNumber 3 gives a dark third dot
                // and three light dots at 0.3 opacity.
                for (int i = 1; i < pageCount + 1; i++)
                {
                    if (i == pageNumber)
                    {

                        sI.Children.Add(
                            new Label
                            {
                                Text = FontAwesome.FACircle,
                                TextColor = ((Color)Application.Current.Resources["PrimaryThemeDark"]),
                                FontSize = 12,
                                FontFamily = "FontAwesome"
                            }); 
                    }
                    
                    else
                    {
                        sI.Children.Add(
                        new Label
                        {
                            Text = FontAwesome.FACircle,
                            TextColor = ((Color)Application.Current.Resources["PrimaryThemeLight"]),
                            FontSize = 12,
                            FontFamily = "FontAwesome",
                            Opacity = .3
                        });
                    }
                }
            }

            return sI;
        }

        /// <summary>
        /// Tests for a non-zero remainder rather than a remainder of 1, so negative odd values also
        /// count as odd: -3 % 2 is -1.
        /// </summary>
        public static bool IsOdd(int value)
        {
            return value % 2 != 0;
        }

        /// <summary>
        /// Leaves the walkthrough through NavigateCommand, the same target as Skip. Returning true
        /// stops the default back navigation.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            NavigateCommand.Execute(null);
            return true;
        }
    }
}
