/*
 * Builds a page where the user picks a track and then one of its four categories, which opens the
 * point of interest nearest to the user, or opens a fifth entry directly. The constructor picks
 * the track closest to the user through MitaLixManager and loads it with ChangeTrack(0). Only then
 * does it build the layout, because BuildLayout reads the loaded track's children. Arrow buttons
 * cycle through the tracks with wrap-around and animate the title, while category buttons hand the
 * chosen sub-track to the manager and push the nearest child's page. On first appearance the page
 * registers DetectedPOIReceived with the manager, and destroying the page stops location and
 * removes that delegate.
 */
using System;
using System.Threading.Tasks;
using MobileApp.Common.ApiContainer;
using MobileApp.Common.Enums;
using MobileApp.Helpers;
using MobileApp.Logic;
using MobileApp.Logic.Platform.Hook;
using MobileApp.Specific.Logic.MitaLix;
using DetectedPOIArgs = MobileApp.Specific.Logic.MitaLix.DetectedPOIArgs;
using MobileApp.Specific.Resources;
using MobileApp.Ui;
using MobileApp.Ui.Container;
using MobileApp.Ui.Extension;
using MobileApp.Ui.Uicomponents;
using MobileApp.Ui.Helper;
using MobileApp.Ui.Navigation;
using MobileApp.Ui.ViewElement;
using Plugin.Vibrate;
using Xamarin.Forms;
using XamSvg.XamForms;

namespace MobileApp.Specific.Ui.MitaLix
{
    public class TrackSelectionMitaLix : ContentPageExtended
    {
        PageBase pageBase;
        DataContentPageElement contentElement;
        /// <summary>
        /// Static, so every instance shares the style assigned by the most recent constructor;
        /// BuildLayout reads it for fonts, so it must be set before the layout is built.
        /// </summary>
        static DesignStylePage currentDesignStyle;
        /// <summary>
        /// Element of the page linked from the selected track: children 0 to 3 back the category
        /// buttons and child 4 backs the extra entry. It is null when no linked page is found.
        /// </summary>
        DataContentPageElement currentTrackContentElement;
        Label titleLabel;
        MitaLixManager mitaLixManager;
        /// <summary>
        /// Index into contentElement.Childs of the shown track; ChangeTrack wraps it so it stays
        /// between 0 and Childs.Length - 1.
        /// </summary>
        int selectedTrack;
        IAudioHook audioHook;

        /// <summary>
        /// The selected track child itself, whose DisplayText is shown as the title; ChangeTrack
        /// refreshes it together with currentTrackContentElement.
        /// </summary>
        DataContentPageElement selectedTrackDataContentPageElement;
        /// <summary>
        /// Category stored by ChangeSubTrack and read by OpenNearestSubTrackPoiPage right after it.
        /// </summary>
        DataContentPageElement selectedSubTrackDataContentPageElement;

        public TrackSelectionMitaLix(DataContentPageElement contentElement, bool isModal, PageAnimationType pageAnimation) : base(pageAnimation, contentElement, contentElement.DesignStylePageSafe())
        {
            if (contentElement == null)
                throw new ArgumentNullException("contentElement");

            this.contentElement = contentElement;
            IsModal = isModal;

            // get track manager instance
            mitaLixManager = MitaLixManager.Instance();
            // The manager must exist before this call, since the closest-track search asks it for
            // distances. ChangeTrack(0) keeps the chosen index but loads the track fields that
            // BuildLayout reads below; building the layout first would dereference null fields.
            selectedTrack = SelectClosestTrack();
            ChangeTrack(0);

            audioHook = DependencyService.Get<IAudioHook>();

            // update the display informations
            UiHelper.RefreshNavigationAndStatusBar(contentElement);

            pageBase = new PageBase(this, true, contentElement.DesignStylePageSafe());

            // Background and fonts come from the current content's default page style, not from
            // the contentElement style passed to the base class.
            currentDesignStyle = LogicState.CurrentDataContent.DesignStyleSafe().PageDefault;
            BackgroundColor = DesignStyleHelper.ConvertFromHex(currentDesignStyle.Background.BackgroundColor);

            // update the page title
            Title = UiHelper.FormatBarTitle(this.contentElement.Title, currentDesignStyle);

            Content = pageBase.PreparePanel(BuildLayout(), false);
            pageBase.OnAppearing();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // The page appears again whenever a pushed page is popped, so this flag ensures the
            // POI delegate is registered with the manager only once.
            if (firstAppearing)
            {
                firstAppearing = false;

                // register a delegate that will be triggered when a nearest POI is detected
                mitaLixManager.DetectPOI(DetectedPOIReceived);
            }
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
        }

        /// <summary>
        /// Set to false after the first OnAppearing and never reset.
        /// </summary>
        private bool firstAppearing = true;

        /// <summary>
        /// Undoes what OnAppearing started: location is stopped and the POI delegate removed, so
        /// detections no longer reach this page.
        /// </summary>
        protected override void PageDestroyedHook()
        {
            mitaLixManager.StopUserLocation();
            mitaLixManager.RemoveDelegate();
        }

        // build the page
        View BuildLayout()
        {
            // Margin shared by the separator and tour area and by the arrows; the theme label uses
            // half of it above and below.
            double outsideMargin = 15;

            // Outer grid with three rows: a 60-unit header for the track switcher, a 1-unit gray
            // separator line, and the remaining height for the category area.
            Grid grid = new Grid()
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Padding = 0,
                ColumnSpacing = 0,
                RowSpacing = 0,
                BackgroundColor = Color.Transparent,
                IsClippedToBounds = true,
                ColumnDefinitions = new ColumnDefinitionCollection()
                {
                    new ColumnDefinition(){ Width = new GridLength(1, GridUnitType.Star) }
                },
                RowDefinitions = new RowDefinitionCollection()
                {
                    new RowDefinition(){ Height = new GridLength(60, GridUnitType.Absolute) },
                    new RowDefinition(){ Height = new GridLength(1, GridUnitType.Absolute) },
                    new RowDefinition(){ Height = new GridLength(1, GridUnitType.Star) }
                }
            };

            // Header grid: row 0 holds the theme label across all three columns, and row 1 puts
            // the track title in the star column between two auto-sized arrow columns.
            Grid trackGrid = new Grid()
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Padding = 0,
                ColumnSpacing = 0,
                RowSpacing = 0,
                BackgroundColor = Color.Transparent,
                IsClippedToBounds = true,
                ColumnDefinitions = new ColumnDefinitionCollection()
                {
                    new ColumnDefinition(){ Width = new GridLength(1, GridUnitType.Auto) },
                    new ColumnDefinition(){ Width = new GridLength(1, GridUnitType.Star) },
                    new ColumnDefinition(){ Width = new GridLength(1, GridUnitType.Auto) }
                },
                RowDefinitions = new RowDefinitionCollection()
                {
                    new RowDefinition(){ Height = new GridLength(1, GridUnitType.Auto) },
                    new RowDefinition(){ Height = new GridLength(1, GridUnitType.Auto) }
                }
            };

            Label chooseTheme = new Label()
            {
                Text = SpecificResourcesAccessor.GetString("thematics"),
                TextColor = Color.Black,
                FontSize = DesignStyleHelper.TextSizePlatform("Small", typeof(Label)),
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                Margin = new Thickness(0, (double)outsideMargin / 2, 0, (double)outsideMargin / 2)
            };

            UiHelper.ApplyFontFamily(chooseTheme, currentDesignStyle.Text.Font);

            titleLabel = new Label()
            {
                Text = selectedTrackDataContentPageElement?.DisplayText,
                TextColor = Color.Black,
                FontSize = DesignStyleHelper.TextSizePlatform("Medium", typeof(Label)),
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.CenterAndExpand
            };

            UiHelper.ApplyFontFamily(titleLabel, currentDesignStyle.Button.Font);

            // Children.Add takes left, right, top and bottom with right and bottom exclusive, so
            // 0,3,0,1 spans columns 0 to 2 of row 0.
            trackGrid.Children.Add(chooseTheme, 0, 3, 0, 1);
            trackGrid.Children.Add(titleLabel, 1, 2, 1, 2);

            // Arrows are added only when there is more than one track; with a single track the
            // auto columns stay empty and the title remains centered.
            if (contentElement.Childs.Length > 1)
            {
                AnimationImageButton trackPreviousImageButton = new AnimationImageButton(null, Color.White, 20, "specific_mitalix_previous.svg")
                {
                    ButtonPressed = async delegate
                    {
                        int direction = -1;
                        // ChangeTrack runs before the animation so that AnimateChangeTrack already
                        // finds the new track's DisplayText when it swaps the label text.
                        ChangeTrack(direction);
                        await AnimateChangeTrack(direction);
                    }
                };
                trackPreviousImageButton.View.Margin = new Thickness(outsideMargin, 0, 0, 0);

                AnimationImageButton trackNextImageButton = new AnimationImageButton(null, Color.White, 20, "specific_mitalix_next.svg")
                {
                    ButtonPressed = async delegate
                    {
                        int direction = 1;
                        ChangeTrack(direction);
                        await AnimateChangeTrack(direction);
                    }
                };
                trackNextImageButton.View.Margin = new Thickness(0, 0, outsideMargin, 0);

                trackGrid.Children.Add(trackPreviousImageButton.View, 0, 1, 1, 2);
                trackGrid.Children.Add(trackNextImageButton.View, 2, 3, 1, 2);
            }

            grid.Children.Add(trackGrid, 0, 0);

            // A 1-unit light gray strip placed in the outer grid's second row serves as the
            // separator line.
            Image image = new Image()
            {
                BackgroundColor = Color.LightGray,
                WidthRequest = UiHelper.DeviceWidth,
                Margin = new Thickness(outsideMargin, 0, outsideMargin, 0)
            };
            grid.Children.Add(image, 0, 1);


            // calculate width and height of buttons -> 2 columns -> width between two buttons is 10 -> two buttons also have 10 space between each other
            double width = UiHelper.DeviceWidth / 3.5;
            // The space left after two buttons and both margins is split into quarters, and each
            // outer column and the top row get one quarter. Example: DeviceWidth 350 gives width
            // 100 and (350 - 200 - 30) / 4 = 30, so the rows are 30, 160, 160, 1 and 160 units
            // high.
            double thirdColumnWidth = (UiHelper.DeviceWidth - (2 * width) - (2 * outsideMargin)) / 2 / 2;
            // Four columns, with the two star columns sharing what the outer ones leave. Five
            // rows: top spacing, two button rows, a white line, and the row for the extra entry.
            Grid tourGrid = new Grid()
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Padding = 0,
                ColumnSpacing = 0,
                RowSpacing = 0,
                BackgroundColor = Color.Transparent,
                IsClippedToBounds = true,
                ColumnDefinitions = new ColumnDefinitionCollection()
                {
                    new ColumnDefinition(){ Width = new GridLength(thirdColumnWidth, GridUnitType.Absolute) },
                    new ColumnDefinition(){ Width = new GridLength(1, GridUnitType.Star) },
                    new ColumnDefinition(){ Width = new GridLength(1, GridUnitType.Star) },
                    new ColumnDefinition(){ Width = new GridLength(thirdColumnWidth, GridUnitType.Absolute) }
                },
                RowDefinitions = new RowDefinitionCollection()
                {
                    new RowDefinition(){ Height = new GridLength(thirdColumnWidth, GridUnitType.Absolute) },
                    new RowDefinition(){ Height = new GridLength(2 * thirdColumnWidth + width, GridUnitType.Absolute) },
                    new RowDefinition(){ Height = new GridLength(2 * thirdColumnWidth + width, GridUnitType.Absolute) },
                    new RowDefinition(){ Height = new GridLength(1, GridUnitType.Absolute) },
                    new RowDefinition(){ Height = new GridLength(2 * thirdColumnWidth + width, GridUnitType.Absolute) }
                }
            };

            SvgImage wave = new SvgImage() { Svg = "res:images.specific_mitalix_background", WidthRequest = UiHelper.DeviceWidth, FillMode = XamSvg.Shared.Cross.SvgFillMode.Fill, Margin = outsideMargin };
            // Spans every column and row (0 to 4, 0 to 5), so the wave lies behind all the
            // buttons.
            tourGrid.Children.Add(wave, 0, 4, 0, 5);

            // Titles come from the track loaded in the constructor, and indexing children 0 to 4
            // here requires that track page to have at least five children. The handlers read
            // currentTrackContentElement only when pressed, so they act on whichever track is
            // selected at that moment.
            AnimationImageButton button1 = new AnimationImageButton(currentTrackContentElement.Childs[0].Title, Color.White, width, "specific_mitalix_wine_white.svg", "specific_mitalix_border_white.svg")
            {
                ButtonPressed = async delegate
                {
                    // ChangeSubTrack must run first because OpenNearestSubTrackPoiPage reads the
                    // sub-track it stores.
                    ChangeSubTrack(0);
                    await OpenNearestSubTrackPoiPage();
                }
            };
            AnimationImageButton button2 = new AnimationImageButton(currentTrackContentElement.Childs[1].Title, Color.White, width, "specific_mitalix_nature_white.svg", "specific_mitalix_border_white.svg")
            {
                ButtonPressed = async delegate
                {
                    ChangeSubTrack(1);
                    await OpenNearestSubTrackPoiPage();
                }
            };
            AnimationImageButton button3 = new AnimationImageButton(currentTrackContentElement.Childs[2].Title, Color.White, width, "specific_mitalix_culture_white.svg", "specific_mitalix_border_white.svg")
            {
                ButtonPressed = async delegate
                {
                    ChangeSubTrack(2);
                    await OpenNearestSubTrackPoiPage();
                }
            };
            AnimationImageButton button4 = new AnimationImageButton(currentTrackContentElement.Childs[3].Title, Color.White, width, "specific_mitalix_description_white.svg", "specific_mitalix_border_white.svg")
            {
                ButtonPressed = async delegate
                {
                    ChangeSubTrack(3);
                    await OpenNearestSubTrackPoiPage();
                }
            };

            tourGrid.Children.Add(button1.View, 1, 2, 1, 2);
            tourGrid.Children.Add(button2.View, 2, 3, 1, 2);
            tourGrid.Children.Add(button3.View, 1, 2, 2, 3);
            tourGrid.Children.Add(button4.View, 2, 3, 2, 3);

            image = new Image()
            {
                BackgroundColor = Color.White,
                WidthRequest = UiHelper.DeviceWidth,
                Margin = new Thickness(outsideMargin, 0, outsideMargin, 0)
            };
            // White 1-unit line across the full width in row 3, between the category buttons and
            // the extra entry.
            tourGrid.Children.Add(image, 0, 4, 3, 4);

            // Row for child 4 of the track: an icon and a title sit in two auto columns with 5
            // units between columns.
            Grid auditionGrid = new Grid()
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Padding = 0,
                ColumnSpacing = 5,
                RowSpacing = 0,
                BackgroundColor = Color.Transparent,
                IsClippedToBounds = true,
                ColumnDefinitions = new ColumnDefinitionCollection()
                {
                    new ColumnDefinition(){ Width = new GridLength(thirdColumnWidth, GridUnitType.Absolute) },
                    new ColumnDefinition(){ Width = new GridLength(1, GridUnitType.Auto) },
                    new ColumnDefinition(){ Width = new GridLength(1, GridUnitType.Auto) },
                    new ColumnDefinition(){ Width = new GridLength(thirdColumnWidth, GridUnitType.Absolute) }
                },
                RowDefinitions = new RowDefinitionCollection()
                {
                    new RowDefinition(){ Height = new GridLength(1, GridUnitType.Star) }
                }
            };

            // Half the size of a category button; opens child 4 of the track selected at press
            // time.
            AnimationImageButton button5 = new AnimationImageButton(null, Color.White, width / 2, "specific_mitalix_track_white.svg")
            {
                ButtonPressed = async delegate
                {
                    await OpenPage(currentTrackContentElement.Childs[4]);
                }
            };

            auditionGrid.Children.Add(button5.View, 1, 2, 0, 1);

            Label label = new Label()
            {
                Text = currentTrackContentElement.Childs[4].Title,
                TextColor = Color.White,
                FontSize = DesignStyleHelper.TextSizePlatform("Medium", typeof(Label)),
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.CenterAndExpand
            };

            UiHelper.ApplyFontFamily(label, currentDesignStyle.Button.Font);
            // The label is tappable too and does the same as the icon button beside it.
            TapGestureRecognizer tapSharedButton = new TapGestureRecognizer();
            tapSharedButton.Tapped += async (sender, args) =>
            {
                await OpenPage(currentTrackContentElement.Childs[4]);
            };
            label.GestureRecognizers.Add(tapSharedButton);

            auditionGrid.Children.Add(label, 2, 3, 0, 1);

            // Placed in row 4 across the two middle columns, under the white line.
            tourGrid.Children.Add(auditionGrid, 1, 3, 4, 5);

            grid.Children.Add(tourGrid, 0, 2);

            // The grid scrolls vertically because the tour rows have fixed heights that do not
            // shrink to fit the screen.
            return new ScrollView()
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.Fill,

                Content = grid
            };
        }

        /// <summary>
        /// Handler registered with the manager in OnAppearing; e.Poi must not be null. For a real
        /// POI the device vibrates for one second and plays the alert sound. When the POI's ID
        /// matches a content element, that element is sent under the message name
        /// ShowBottomInformation for any subscriber to show.
        /// </summary>
        public void DetectedPOIReceived(object sender, DetectedPOIArgs e)
        {
            // check if the id of the detected POI is not -1 i.e not a real POI
            if (e.Poi.ID != -1)
            {
                CrossVibrate.Current.Vibration(TimeSpan.FromSeconds(1));

                // Android gets the sound name with a RAW_ prefix, and other platforms get a .wav
                // file name.
                if (Device.RuntimePlatform == "Android")
                    audioHook.PlayAsync("RAW_specific_mitalix_sound");
                else
                    audioHook.PlayAsync("specific_mitalix_sound.wav");

                // The POI ID is looked up as a content ID; an unknown ID, or a result without an
                // Element, sends nothing.
                DataContentBasePageOrElement dataContentPageElement = DataContentSearchHelper.GetDataContentPageElementFromId(LogicState.CurrentDataContent, e.Poi.ID);
                if (dataContentPageElement != null && dataContentPageElement.Element != null)
                {

                    MessagingCenter.Send(new InternalEvent() { Parameter = dataContentPageElement.Element }, "ShowBottomInformation");
                }
            }
        }

        /// <summary>
        /// Returns the index of the track whose reference point is nearest to the user. For each
        /// track child it follows LinkedPageId to the track page and measures the distance to the
        /// first child of that page's fifth child. Only a strictly smaller distance replaces the
        /// best, so ties keep the earlier track, and a distance not under 999999 never wins, which
        /// leaves index 0. Any exception, such as a missing page or too few children, ends the
        /// search and returns the best index found so far.
        /// </summary>
        private int SelectClosestTrack()
        {
            int trackToSelect = 0;
            try
            {
                double trackDistance = 0.0;
                double closestTrackDistance = 999999;

                for (int i = 0; i < contentElement.Childs.Length; ++i)
                {
                    DataContentPageElement firstTrackSubElement = DataContentSearchHelper.GetDataContentPageElementFromId(LogicState.CurrentDataContent, contentElement.Childs[i].LinkedPageId).Page.Element.Childs[4].Childs[0];

                    trackDistance = mitaLixManager.GetDistanceFromElement(firstTrackSubElement);

                    if (trackDistance < closestTrackDistance)
                    {
                        closestTrackDistance = trackDistance;
                        trackToSelect = i;
                    }
                }
            }
            catch (Exception)
            {
                // control the error produced when the track setup is wrongly done in the site
            }
            return trackToSelect;
        }

        /// <summary>
        /// Moves the selection by the given direction with wrap-around and reloads the track
        /// fields; a direction of 0 only reloads. Example with 3 tracks: from 0, -1 gives 2, and
        /// from 2, +1 gives 0.
        /// </summary>
        private void ChangeTrack(int direction)
        {
            int newSelectedTrack = selectedTrack + direction;
            if (newSelectedTrack < 0)
                newSelectedTrack = contentElement.Childs.Length - 1;
            else if (newSelectedTrack >= contentElement.Childs.Length)
                newSelectedTrack = 0;
            selectedTrack = newSelectedTrack;

            selectedTrackDataContentPageElement = contentElement.Childs[newSelectedTrack];
            // The null-conditional yields null when no page is found for the track's LinkedPageId.
            currentTrackContentElement = DataContentSearchHelper.GetDataContentPageElementFromId(LogicState.CurrentDataContent, selectedTrackDataContentPageElement.LinkedPageId)?.Page.Element;
        }

        /// <summary>
        /// Stores the chosen category of the current track and passes it to the manager through
        /// SetPoiCoordinateList before any page is opened.
        /// </summary>
        private void ChangeSubTrack(int index)
        {
            selectedSubTrackDataContentPageElement = currentTrackContentElement.Childs[index];

            mitaLixManager.SetPoiCoordinateList(selectedSubTrackDataContentPageElement);
        }

        /// <summary>
        /// For +1 the title slides two screen widths left in 200 ms, is cleared, jumps at once to
        /// two widths right, gets the new text, and slides back to 0 in 200 ms; -1 mirrors this. A
        /// direction of 0 only sets the text.
        /// </summary>
        private async Task AnimateChangeTrack(int direction)
        {
            if (direction != 0)
            {
                await titleLabel.TranslateTo(-direction * 2 * UiHelper.DeviceWidth, 0, 200);

                titleLabel.Text = string.Empty;
                await titleLabel.TranslateTo(direction * 2 * UiHelper.DeviceWidth, 0, 0);

                titleLabel.Text = selectedTrackDataContentPageElement.DisplayText;
                await titleLabel.TranslateTo(0, 0, 200);
            }
            else
            {
                titleLabel.Text = selectedTrackDataContentPageElement.DisplayText;
            }
        }

        /// <summary>
        /// Builds a normal page for the element with a fade animation and pushes it onto the shared
        /// navigation page; if PageManager returns null, nothing is pushed. The title uses the
        /// element's own page design style.
        /// </summary>
        private async Task OpenPage(DataContentPageElement dataContentPageElement)
        {
            Page page = PageManager.CreatePageElement(null, MobileApp.Common.Enums.PageType.Normal, dataContentPageElement, null, true, false, PageAnimationType.Fade);
            if (page != null)
            {
                page.Title = UiHelper.FormatBarTitle(dataContentPageElement.Title, dataContentPageElement.DesignStylePageSafe());
                await NavigationState.NavigationPage.Navigation.PushAsync(page);
            }
        }

        /// <summary>
        /// Does nothing for a category with no children. Otherwise the manager returns the index of
        /// the child nearest to the user, and that child's page is built and pushed the same way as
        /// in OpenPage.
        /// </summary>
        private async Task OpenNearestSubTrackPoiPage()
        {
            if (selectedSubTrackDataContentPageElement.Childs.Length > 0)
            {
                int nearestPoiIndex = mitaLixManager.DetectNearestChildElement(selectedSubTrackDataContentPageElement);
                DataContentPageElement dataContentPageElement = selectedSubTrackDataContentPageElement.Childs[nearestPoiIndex];

                Page page = PageManager.CreatePageElement(null, MobileApp.Common.Enums.PageType.Normal, dataContentPageElement, null, true, false, PageAnimationType.Fade);
                if (page != null)
                {
                    page.Title = UiHelper.FormatBarTitle(dataContentPageElement.Title, dataContentPageElement.DesignStylePageSafe());
                    await NavigationState.NavigationPage.Navigation.PushAsync(page);
                }
            }
        }

    }
}
