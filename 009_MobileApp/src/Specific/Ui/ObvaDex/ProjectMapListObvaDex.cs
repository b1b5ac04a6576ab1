/*
 * Loads the user's planification projects through an API call and shows them either as a
 * searchable, alphabetically sorted list or as map markers, depending on a shared flag read once
 * when the page is created. The constructor builds the layout, then GetContent posts the request
 * on the main thread through PageBase, and the result comes back through the IApiCallerDone
 * methods. CallResultOk keeps the accepted response and either filters it into searchList or
 * builds a map view from the projects that have coordinates. Tapping a project or the create
 * button writes state into the shared ObvaDexManager instance before pushing a child page, and a
 * flag on that instance decides whether the list reloads after the child page is popped.
 */
using MobileApp.Common.ApiContainer;
using MobileApp.Common.Enums;
using MobileApp.Logic.Service;
using MobileApp.Resources;
using MobileApp.Ui;
using MobileApp.Ui.DefaultView;
using MobileApp.Ui.Extension;
using MobileApp.Ui.ViewElement;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using WelvaVan.DataObjects.Business;
using WelvaVan.DataObjects.Business.Containers;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MobileApp.Helpers;
using MobileApp.Ui.Container;
using MobileApp.Logic;
using MobileApp.Ui.Helper;
using MobileApp.Specific.Logic.ObvaDex;
using MobileApp.Specific.Resources;
using System;
using Xamarin.Essentials;
using WelvaVan.DataObjects;
using Diacritics.Extensions;

namespace MobileApp.Specific.Ui.ObvaDex
{
    /// <summary>
    /// Implements IApiCallerDone so results of the request enqueued in GetContent can be reported
    /// back to this page through TaskDone, CallResultOk, CallInvalidResult and AlternativeWebpage.
    /// </summary>
    public class ProjectMapListObvaDex : ContentPageExtended, IApiCallerDone
    {
        private PageBase pageBase;
        private DataContentPageElement contentElement;
        private DataContentPageElement mapContentElement;
        /// <summary>
        /// Static because BuildCellView is static and each ListCell is created by the DataTemplate
        /// with no reference to a page, so all cells use the styles of the page constructed last.
        /// </summary>
        private static DesignStylePage currentDesignStyleList;
        private static DesignStylePage currentDesignStyleApp;

        private Grid generalGridLayout;
        private Grid searchGridLayout;
        private EntryViewDefault searchEntry;
        /// <summary>
        /// Assigned only in list mode, in BuildLayout; in map mode it keeps whatever value it
        /// already held.
        /// </summary>
        public static ListView ListView { get; set; }
        private ListViewDefault listView;
        /// <summary>
        /// Filtered and sorted projects bound to listView; GetSearchList replaces this reference
        /// with a new sorted list on every search, so an old reference goes stale.
        /// </summary>
        private List<ProjectContainer> searchList;
        private LabelViewDefault noItemInListLabel;
        private ButtonViewDefault createNewProjectButton;
        /// <summary>
        /// Last response accepted by CallResultOk; while it is null GetSearchList does nothing.
        /// </summary>
        private ProjectListResponse projectListResponse;

        private bool firstAppearing = true;
        /// <summary>
        /// Read once per instance, so a later change to ShowMap does not switch this page between
        /// list and map mode.
        /// </summary>
        private bool showMap = ObvaDexManager.Instance().ShowMap;

        public ProjectMapListObvaDex(DataContentPageElement contentElement, bool isModal, PageAnimationType pageAnimation) : base (pageAnimation, contentElement, contentElement.DesignStylePageSafe())
        {
            if (contentElement == null)
            {
                throw new ArgumentNullException(nameof(contentElement));
            }

            this.contentElement = contentElement;
            // Element tagged "obvadex.map"; its map settings are copied into the map view in map
            // mode and it is handed to the detail page on tap.
            this.mapContentElement = DataContentSearchHelper.GetDataContentPageElementFromTagName(LogicState.CurrentDataContent, "obvadex.map").Element;

            IsModal = isModal;

            UiHelper.RefreshNavigationAndStatusBar(contentElement);
            pageBase = new PageBase(this, true, contentElement.DesignStylePageSafe());

            // Both styles must be set before BuildLayout runs, because the layout and every cell
            // view read them.
            currentDesignStyleList = this.contentElement.DesignStylePageSafe();
            currentDesignStyleApp = LogicState.CurrentDataContent.DesignStyleSafe().PageDefault;

            BackgroundColor = DesignStyleHelper.ConvertFromHex(currentDesignStyleList.Background.BackgroundColor);

            Title = UiHelper.FormatBarTitle(this.contentElement.Title, currentDesignStyleApp);

            // BuildLayout must run before GetContent, since CallResultOk writes into the controls
            // it creates.
            Content = pageBase.PreparePanel(BuildLayout());

            // GetContent posts its work to the main thread, so the request is only enqueued after
            // the constructor has returned.
            GetContent();

            pageBase.OnAppearing();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            if (firstAppearing)
            {
                firstAppearing = false;
            }
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
        }

        public override void PageActivatedAfterChildPop()
        {
            base.PageActivatedAfterChildPop();

            // Reloads only in list mode and only when the shared flag is set; this page clears the
            // flag before each push, so a reload happens only if it is set again while the child
            // page is open.
            if (!showMap && ObvaDexManager.Instance().RefreshDataAfterChildPop)
            {
                // Cleared before reloading so a later pop without new changes does not fetch the
                // list again.
                ObvaDexManager.Instance().RefreshDataAfterChildPop = false;
                GetContent();
            }
        }

        private View BuildLayout()
        {
            // Button colors of the app style, reused for the create-project button.
            var globalSecondaryColor = DesignStyleHelper.ConvertFromHex(currentDesignStyleApp.Button.TextColor);
            var globalAccentColor = DesignStyleHelper.ConvertFromHex(currentDesignStyleApp.Button.BackgroundColor);

            var paddingInitial = currentDesignStyleList.PaddingPlatform;

            //General Layout
            generalGridLayout = new Grid { VerticalOptions = LayoutOptions.FillAndExpand, HorizontalOptions = LayoutOptions.FillAndExpand, Padding = paddingInitial, ColumnSpacing = 0, RowSpacing = 0, BackgroundColor = Color.Transparent, IsClippedToBounds = true };
            generalGridLayout.ColumnDefinitions = new ColumnDefinitionCollection { new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) } };
            generalGridLayout.RowDefinitions = new RowDefinitionCollection
            {
                new RowDefinition { Height = new GridLength(1, GridUnitType.Star) }
            };

            // In map mode none of the list controls are created, so listView, searchEntry and the
            // other list fields stay null and the grid stays empty until CallResultOk adds the map
            // view.
            if(!showMap)
            {
                listView = new ListViewDefault(currentDesignStyleList)
                {
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    RowHeight = (int)Math.Round(currentDesignStyleList.List.RowHeightPlatform + currentDesignStyleList.List.ItemPaddingPlatform.Top + currentDesignStyleList.List.ItemPaddingPlatform.Bottom),
                    ItemTemplate = new DataTemplate(typeof(ListCell))
                };
                listView.ItemTapped += ListViewItemTapped;
                // Selection is cleared right away by ListViewItemSelected, so no row stays
                // highlighted after a tap.
                listView.ItemSelected += ListViewItemSelected;

                // With a height of 40 and inner padding of 2, the search row is 40 + 2 * 2 = 44
                // high, the icon 30 by 30 and the entry padded 2 above and below.
                var searchGridLayoutHeight = 40.0;
                var searchGridLayoutInnerPadding = 2.0;

                //Search Layout
                searchGridLayout = new Grid
                {
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Padding = 0,
                    ColumnSpacing = 0,
                    RowSpacing = 0,
                    BackgroundColor = DesignStyleHelper.ConvertFromHex(currentDesignStyleApp.Background.BackgroundColor),
                    IsClippedToBounds = true,
                    Margin = 0
                };
                searchGridLayout.ColumnDefinitions = new ColumnDefinitionCollection { new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) } };
                // Row 0 holds the search header at a fixed 44, row 1 the create button sized to
                // its content, and row 2 the list, starting at 1 until the delayed task below
                // resizes it.
                searchGridLayout.RowDefinitions = new RowDefinitionCollection
                {
                    new RowDefinition { Height = new GridLength(searchGridLayoutHeight + (2 * searchGridLayoutInnerPadding), GridUnitType.Absolute) },
                    new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) },
                    new RowDefinition { Height = new GridLength(1, GridUnitType.Absolute) }
                };

                var searchHeaderLayout = new Grid
                {
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Padding = 0,
                    ColumnSpacing = 0,
                    RowSpacing = 0,
                    BackgroundColor = DesignStyleHelper.ConvertFromHex(currentDesignStyleApp.Button.BackgroundColor),
                    IsClippedToBounds = true
                };
                // The first column is a 40-wide square for the search icon and the rest of the
                // width goes to the entry.
                searchHeaderLayout.ColumnDefinitions = new ColumnDefinitionCollection { new ColumnDefinition { Width = new GridLength(searchGridLayoutHeight, GridUnitType.Absolute) }, new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) } };
                searchHeaderLayout.RowDefinitions = new RowDefinitionCollection {new RowDefinition { Height = new GridLength(searchGridLayoutHeight + (2*searchGridLayoutInnerPadding), GridUnitType.Absolute) }};

                var searchHeaderIconImage = new Image
                {
                    HeightRequest = searchGridLayoutHeight - 10,
                    WidthRequest = searchGridLayoutHeight - 10,
                    Margin = 0,
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalOptions = LayoutOptions.Center,
                    Aspect = Aspect.AspectFit,
                    Source = ObvaDexManager.GetImageSourceFromPicturePageIndex(11)
                };
                searchHeaderLayout.Children.Add(searchHeaderIconImage, 0, 1, 0, 1);

                searchEntry = new EntryViewDefault(currentDesignStyleApp)
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Padding = new Thickness(0, searchGridLayoutInnerPadding, 0, searchGridLayoutInnerPadding)
                };
                searchEntry.Entry.Placeholder = SpecificResourcesAccessor.GetString("search");
                searchEntry.Entry.Keyboard = Keyboard.Plain;
                searchEntry.Entry.BackgroundColor = Color.White;
                // Normalizes the text to lower case without diacritics, for example "Élan" to
                // "elan", because GetSearchList compares it against normalized project text; null
                // or empty text is passed unchanged and shows every project.
                searchEntry.Entry.TextChanged += (sender, args) =>
                {
                    string searchText = args.NewTextValue;
                    if (!string.IsNullOrEmpty(searchText))
                    {
                        searchText = searchText.ToLower().RemoveDiacritics();
                    }
                    GetSearchList(searchText);

                };
                searchHeaderLayout.Children.Add(searchEntry, 1, 2, 0, 1);

                createNewProjectButton = new ButtonViewDefault(currentDesignStyleApp)
                {
                    Button =
                    {
                        TextColor = globalSecondaryColor,
                        BackgroundColor = globalAccentColor,
                        FontSize = DesignStyleHelper.TextSizePlatform("Medium", typeof(Label)),
                        VerticalOptions = LayoutOptions.Start
                    },
                    VerticalOptions = LayoutOptions.Start,
                    IsVisible = false
                };

                // The double-tap guard returns early for a repeated tap, so a quick second tap
                // does not push the create page twice.
                createNewProjectButton.Button.Clicked += async (sender, e) =>
                {
                    if (!DoubleTapChecker.CheckDoubleTap())
                    {
                        return;
                    }

                    // Clears the reload flag, records the current content height for the child
                    // page and sets the selected project id to 0 before the create page opens.
                    ObvaDexManager.Instance().RefreshDataAfterChildPop = false;
                    ObvaDexManager.Instance().LayoutFullHeight = Content.Height;
                    ObvaDexManager.Instance().SelectedProjectIdInPlanification = 0;

                    var page = new CreateOrModifyProjectObvaDex(DataContentSearchHelper.GetDataContentPageElementFromTagName(LogicState.CurrentDataContent, "obvadex.createnewproject").Element, false, PageAnimationType.Default);
                    // The page title reuses the button text, which CallResultOk sets from the
                    // response's CreateProjectLabel.
                    page.Title = UiHelper.FormatBarTitle(createNewProjectButton.Button.Text, currentDesignStyleApp);
                    await NavigationState.NavigationPage.Navigation.PushAsync(page);
                };

                noItemInListLabel = new LabelViewDefault(currentDesignStyleApp)
                {
                    HorizontalOptions = LayoutOptions.CenterAndExpand,
                    VerticalOptions = LayoutOptions.Start,
                    BackgroundColor = DesignStyleHelper.ConvertFromHex(currentDesignStyleApp.Button.BackgroundColor),
                    IsVisible = false
                };
                noItemInListLabel.Label.FontSize = 18.0;
                noItemInListLabel.Label.Text = SpecificResourcesAccessor.GetString("SearchNoItemFound");
                noItemInListLabel.Label.TextColor = DesignStyleHelper.ConvertFromHex(currentDesignStyleApp.Button.TextColor);

                searchGridLayout.Children.Add(searchHeaderLayout, 0, 0);
                searchGridLayout.Children.Add(createNewProjectButton, 0, 1);
                searchGridLayout.Children.Add(listView, 0, 2);
                // The empty-result label shares row 2 with the list and is drawn over it when
                // GetSearchList finds nothing.
                searchGridLayout.Children.Add(noItemInListLabel, 0, 2);

                generalGridLayout.Children.Add(searchGridLayout, 0, 0);

                searchList = new List<ProjectContainer>();
                // Starts empty; it is filled only once a response has been accepted.
                listView.ItemsSource = searchList;
                ListView = listView;

                //Adapt the list size to the contents when rendered
                Task.Delay(500).ContinueWith(task =>
                    {
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            var listHeight = Content.Height - searchGridLayout.RowDefinitions[0].Height.Value + ObvaDexManager.Instance().LayoutFullHeightDelta;
                            if(createNewProjectButton.IsVisible)
                            {
                                listHeight -= createNewProjectButton.Height;
                            }
                              
                            // Setting ItemsSource to null and back makes the list rebuild its rows
                            // after the resize.
                            listView.ItemsSource = null;
                            listView.ItemsSource = searchList;
                            searchGridLayout.RowDefinitions[2].Height = listHeight;
                        });
                    }
                );
            }

            return generalGridLayout;
        }

        private void GetContent()
        {
            // The request asks for the projects of the signed-in account's email with
            // FilterOnPlanification false; the waiting indicator is shown first and is hidden in
            // CallResultOk.
            Device.BeginInvokeOnMainThread(async () =>
            {
                var projectListRequest = new ProjectListRequest()
                {
                    EmployeeUser = Settings.Account.Email,
                    FilterOnPlanification = false
                };

                var callerWaiting = new CallerWaiting(CallKind.ObvaDexPlanificationProjectList, UiHelper.LanguageForApiCall, false, projectListRequest);

                pageBase.ShowWaiting();
                await pageBase.EnqueueCaller(callerWaiting);
            });
        }

        private void GetSearchList(string searchText)
        {
            // Does nothing until both the list and an accepted response exist; callers pass text
            // that is already lower case without diacritics.
            Device.BeginInvokeOnMainThread(() =>
            {
                if (searchList != null && projectListResponse != null)
                {
                    listView.IsRefreshing = true;

                    try
                    {
                        searchList.Clear();

                        // When UseSearchField is set the match runs on the label plus a space plus
                        // the Search text, otherwise on the label alone; for example "haute bx"
                        // matches label "Rue Haute" with search "Bxl" only in the first case,
                        // through "rue haute bxl".
                        if (projectListResponse.UseSearchField)
                        {
                            foreach (var item in projectListResponse.ProjectItems)
                            {
                                if (string.IsNullOrEmpty(searchText) || (item.Label + ' ' + item.Search).ToLower().RemoveDiacritics().Contains(searchText))
                                {
                                    searchList.Add(item);
                                }
                            }
                        }
                        else
                        {
                            foreach (var item in projectListResponse.ProjectItems)
                            {
                                if (string.IsNullOrEmpty(searchText) || item.Label.ToLower().RemoveDiacritics().Contains(searchText))
                                {
                                    searchList.Add(item);
                                }
                            }
                        }

                        // Sorting by Label creates a new list instance, which is why the
                        // ItemsSource is reset below to the new reference.
                        searchList = searchList.OrderBy(x => x.Label).ToList();

                        listView.ItemsSource = null;
                        listView.ItemsSource = searchList;
                        if (searchList.Count > 0)
                        {
                            // Scrolls back to the first match without animation, so a new filter
                            // never leaves the view scrolled past the end of a shorter list.
                            listView.ScrollTo(searchList[0], ScrollToPosition.Start, false);
                            noItemInListLabel.IsVisible = false;
                        }
                        else
                        {
                            noItemInListLabel.IsVisible = true;
                        }
                        // Height request is item count times row height plus separator height;
                        // with a 60 row and a separator of 1, five items give 305.
                        listView.HeightRequest = searchList.Count * (listView.RowHeight + ObvaDexManager.ListSeperatorHeight);
                    }
                    finally
                    {
                        // Runs in finally so the refreshing state is cleared even if filtering
                        // throws.
                        listView.IsRefreshing = false;
                    }
                }
            });
        }

        private static View BuildCellView()
        {
            var designStyle = currentDesignStyleList;
            // Border thickness is 2 when the style asks for item borders and 0 otherwise.
            var borderThickness = currentDesignStyleList.List.ItemHasBorder ? 2 : 0;
            var rowHeight = currentDesignStyleList.List.RowHeightPlatform;
            var hasAccessory = !currentDesignStyleList.List.IsAccessoryHidden;

            var labelView = new LabelExtendedViewDefault(designStyle.List.ItemTitleLineCount, designStyle)
            {
                Label =
                {
                    TextColor = DesignStyleHelper.ConvertFromHex(designStyle.List.ItemTitleTextColor),
                    FontSize = SpecificUiConstants.ListItemTitleTextSize,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    HorizontalTextAlignment = TextAlignment.Start
                },
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill,
                BackgroundColor = DesignStyleHelper.ConvertFromHex(designStyle.List.ItemBackgroundColor),
                IsClippedToBounds = true,
                Padding = designStyle.List.ItemPaddingPlatform
            };
            // Each cell shows only the project's Label through a binding, so the same cell
            // template works for every item set as ItemsSource.
            labelView.Label.SetBinding(Label.TextProperty, nameof(ProjectContainer.Label));
            
            var grid = new Grid { VerticalOptions = LayoutOptions.FillAndExpand, HorizontalOptions = LayoutOptions.FillAndExpand, Padding = 0, ColumnSpacing = 0, RowSpacing = 0, BackgroundColor = DesignStyleHelper.ConvertFromHex(designStyle.List.BackgroundColor), IsClippedToBounds = true};
            grid.ColumnDefinitions = new ColumnDefinitionCollection { new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) }, new ColumnDefinition { Width = new GridLength(1, GridUnitType.Auto) } };
            grid.RowDefinitions = new RowDefinitionCollection
            {
                new RowDefinition { Height = new GridLength(1, GridUnitType.Star) }
            };

            grid.Children.Add(labelView, 0, 0);
            // The accessory goes in the auto-sized second column, built 30 wide at the style's row
            // height and matching the grid background.
            if(hasAccessory)
            {
                var accessory = ListElement.PrepareAccessory(30, rowHeight, grid.BackgroundColor);
                grid.Children.Add(accessory, 1, 0);
            }

            var contentView = new ContentView
            {
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill,
                BackgroundColor = DesignStyleHelper.ConvertFromHex(designStyle.List.BackgroundColor),
                Padding = 0
            };

            // With a border, the grid is wrapped in a view colored with the border color and
            // padded by 2, so that color shows as a frame 2 wide around the row.
            if (designStyle.List.ItemHasBorder)
            {
                var borderLayout = new ContentView
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    BackgroundColor = DesignStyleHelper.ConvertFromHex(designStyle.List.ItemBorderColor),
                    Padding = borderThickness,
                    Content = grid
                };

                contentView.Content = borderLayout;
            }
            else
            {
                contentView.Content = grid;
            }

            return contentView;
        }

        /// <summary>
        /// Created by the list's DataTemplate for each row, so every row gets its own view tree
        /// from BuildCellView.
        /// </summary>
        class ListCell : ViewCell
        {
            public ListCell()
            {
                View = BuildCellView();
            }
        }

        /// <summary>
        /// Guarded against double taps; for a ProjectContainer it clears the reload flag, stores
        /// the project id and the map element in the shared manager, then pushes the detail page
        /// titled with the project label.
        /// </summary>
        private async void ListViewItemTapped(object sender, ItemTappedEventArgs args)
        {
            if (!DoubleTapChecker.CheckDoubleTap())
            {
                return;
            }
            if (args.Item is ProjectContainer projectItem)
            {
                ObvaDexManager.Instance().RefreshDataAfterChildPop = false;
                ObvaDexManager.Instance().SelectedProjectIdInPlanification = projectItem.Id;
                ObvaDexManager.Instance().MapContentElement = mapContentElement;

                // The detail page receives this page's content element, not a separate one,
                // together with the shared state set just above.
                var page = new ProjectDetailObvaDex(contentElement, false, PageAnimationType.SlideFromRight);
                page.Title = UiHelper.FormatBarTitle(projectItem.Label, currentDesignStyleApp);
                await NavigationState.NavigationPage.Navigation.PushAsync(page);
            }
        }

        private void ListViewItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            listView.SelectedItem = null;
        }

        /// <summary>
        /// Forwards completion to pageBase; the null-conditional call does nothing while pageBase
        /// is unset.
        /// </summary>
        public void TaskDone(CallerWaiting callerWaiting, object result, Exception raisedException)
        {
            pageBase?.TaskDone(callerWaiting, result, raisedException);
        }

        /// <summary>
        /// Ignores result and only shows the generic network-error alert, posted to the main
        /// thread.
        /// </summary>
        public void CallInvalidResult(CallerWaiting callerWaiting, object result)
        {
            if(callerWaiting == null)
            {
                throw new ArgumentNullException(nameof(callerWaiting));
            }

            Device.BeginInvokeOnMainThread(async () =>
            {
                await NavigationState.NavigationPage.DisplayAlert(GlobalResources.GeneralInformation, GlobalResources.NetworkError, GlobalResources.Ok);
            });
        }

        public void CallResultOk(CallerWaiting callerWaiting, object result)
        {
            if(callerWaiting == null)
            {
                throw new ArgumentNullException(nameof(callerWaiting));
            }

            // Only the project-list call kind is handled; a result that is not a
            // ProjectListResponse or that carries errors or warnings is dropped and the previous
            // response is kept.
            if (callerWaiting.CallKind == CallKind.ObvaDexPlanificationProjectList)
            {
                var checkResult = result as ProjectListResponse;
                if (checkResult != null && CheckIfNoWarningAndError(checkResult))
                {
                    projectListResponse = checkResult;
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        if (!showMap)
                        {
                            // Button text and visibility come from the response, so the button
                            // stays hidden until the server allows the user to create projects.
                            createNewProjectButton.Button.Text = projectListResponse.CreateProjectLabel;
                            createNewProjectButton.IsVisible = projectListResponse.CanUserCreateProject;

                            // The raw items are shown at once, then GetSearchList, which posts
                            // again to the main thread, replaces them with the filtered, sorted
                            // list so a reload keeps the user's current search.
                            listView.ItemsSource = projectListResponse.ProjectItems;

                            var searchText = searchEntry?.Entry?.Text;
                            if (!string.IsNullOrEmpty(searchText))
                            {
                                searchText = searchText.ToLower().RemoveDiacritics();
                            }
                            GetSearchList(searchText);
                        }
                        else
                        {
                            // Only projects with both latitude and longitude become pins; each
                            // pin's title is the project label with an empty subtitle and
                            // coordinates cast to float.
                            var projectsWithCoordinate = projectListResponse.ProjectItems.Where(x => x.Latitude.HasValue && x.Longitude.HasValue).ToList();

                            var mapPins = new DataContentPageElement[projectsWithCoordinate.Count];
                            for (var i = 0; i < projectsWithCoordinate.Count; i++)
                            {
                                var project = projectsWithCoordinate[i];

                                mapPins[i] = new DataContentPageElement
                                {
                                    Type = (int)MobileApp.Common.Enums.ElementType.MapMarker,
                                    Subtype = (int)MobileApp.Common.Enums.ElementSubType.MapMarker,
                                    Title = project.Label,
                                    Subtitle = string.Empty,
                                    Latitude = (float)project.Latitude.Value,
                                    Longitude = (float)project.Longitude.Value
                                };
                            }

                            // Zoom level comes from the response, while user location, map type,
                            // zoom and type switch settings are copied from the "obvadex.map"
                            // element.
                            var mapElement = new DataContentPageElement
                            {
                                MapZoomLevel = projectListResponse.ZoomLevel,
                                MapShowUserLocation = mapContentElement.MapShowUserLocation,
                                MapType = mapContentElement.MapType,
                                MapZoomEnabled = mapContentElement.MapZoomEnabled,
                                MapShowTypeSwitch = mapContentElement.MapShowTypeSwitch,
                                Childs = mapPins
                            };
                            var mapElementBuilder = MapElement.MapElementBuilder(null, mapElement, null);

                            // The map view is placed in row 0 of the general grid, which map mode
                            // leaves empty.
                            generalGridLayout.Children.Add(mapElementBuilder, 0, 0);
                        }
                    });
                }
            }

            // Runs for every result passed here, including other call kinds and rejected
            // responses.
            pageBase?.HideWaiting();
        }

        /// <summary>
        /// Error management
        ///   - result is or results in an error or a warning that will result in the return of false
        /// </summary>
        public bool CheckIfNoWarningAndError(ResponseBase responseBase)
        {
            // Concatenates every error message and then every warning message, each followed by a
            // newline; for example errors "A" and "B" give "A\nB\n". Any entry, even one with an
            // empty message, makes the text non-empty, so warnings block the response just as
            // errors do.
            string errorsOrWarnings = string.Empty;
            foreach (var item in responseBase.Errors)
            {
                errorsOrWarnings += item.Message + "\n";
            }
            foreach (var item in responseBase.Warnings)
            {
                errorsOrWarnings += item.Message + "\n";
            }
            if (errorsOrWarnings != string.Empty)
            {
                // The alert is posted to the main thread without being awaited, so false is
                // returned before it appears.
                Device.BeginInvokeOnMainThread(async () =>
                {
                    await NavigationState.NavigationPage.DisplayAlert(GlobalResources.GeneralInformation, errorsOrWarnings, GlobalResources.Ok);
                });
                return false;
            }
            else
            {
                return true;
            }
        }

        public Uri AlternativeWebpage(CallerWaiting callerWaiting)
        {
            // Returns the same fixed address whatever callerWaiting is.
            var uri = new Uri("http://www.contoso.example/");
            return uri;
        }
    }
}
