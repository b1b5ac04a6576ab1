/*
 * Shows a searchable list of projects loaded from a server call and opens a furniture page for the
 * project the user taps. The constructor builds the layout with an empty bound list, then
 * GetContent queues a CallerWaiting through pageBase, and the IApiCallerDone callbacks receive the
 * outcome. CallResultOk keeps the accepted response and binds its Projects directly, in response
 * order. Each change of the search text rebuilds searchList from that stored response, keeping
 * projects whose names match without regard to case or diacritics, and sorts them by name. The
 * design styles sit in static fields so the static cell builder can read them, which means every
 * cell uses the styles of the most recently constructed page.
 */
using System;
using WelvaVan.DataObjects;
using WelvaVan.DataObjects.Business;
using WelvaVan.DataObjects.Business.Containers;
using MobileApp.Common.ApiContainer;
using MobileApp.Common.Enums;
using MobileApp.Helpers;
using MobileApp.Logic;
using MobileApp.Logic.Service;
using MobileApp.Resources;
using MobileApp.Ui;
using MobileApp.Ui.DefaultView;
using MobileApp.Ui.Extension;
using MobileApp.Ui.Helper;
using MobileApp.Ui.ViewElement;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Collections.Generic;
using System.Linq;
using Diacritics.Extensions;
using MobileApp.Specific.Logic.ObvaDex;
using MobileApp.Specific.Resources;
using MobileApp.Ui.Container;

namespace MobileApp.Specific.Ui.ObvaDex
{
    /// <summary>
    /// Implements IApiCallerDone so the results of the queued project call come back to this page.
    /// </summary>
    public class FurnitureProjectsObvaDex : ContentPageExtended, IApiCallerDone
    {
        private PageBase pageBase;
        private DataContentPageElement contentElement;

        /// <summary>
        /// Static because BuildCellView is static and is reached from ListCell's constructor, which
        /// has no page reference; each new page instance overwrites it.
        /// </summary>
        private static DesignStylePage currentDesignStyleList;

        // for background page (top & bottom)
        private static DesignStylePage currentDesignStyleApp;

        private Grid generalGridLayout;
        private Grid searchGridLayout;

        private ListViewDefault listView;

        /// <summary>
        /// The list currently bound to listView. A search replaces it with a new sorted list, so it
        /// is not only cleared and refilled.
        /// </summary>
        private List<FurnitureProjectContainer> searchList;

        private LabelViewDefault noItemInListLabel;

        /// <summary>
        /// Stays null until CallResultOk accepts a response, and GetSearchList does nothing while
        /// it is null.
        /// </summary>
        private ProjectsForFurnitureResponse projectsForFurnitureResponse;

        private bool firstAppearing = true;

        public FurnitureProjectsObvaDex(
            DataContentPageElement contentElement,
            bool isModal,
            PageAnimationType pageAnimation
        )
            : base(pageAnimation, contentElement, contentElement.DesignStylePageSafe())
        {
            // A null contentElement is rejected here, before any field is assigned.
            if (contentElement == null)
            {
                throw new ArgumentNullException("contentElement");
            }

            this.contentElement = contentElement;
            IsModal = isModal;

            UiHelper.RefreshNavigationAndStatusBar(contentElement);

            pageBase = new PageBase(this, true, contentElement.DesignStylePageSafe());

            // Both static styles must be set before BuildLayout runs, because the layout and later
            // cell building read them.
            currentDesignStyleList = this.contentElement.DesignStylePageSafe();
            currentDesignStyleApp = LogicState.CurrentDataContent.DesignStyleSafe().PageDefault;

            BackgroundColor = DesignStyleHelper.ConvertFromHex(currentDesignStyleList.Background.BackgroundColor);

            Title = UiHelper.FormatBarTitle(this.contentElement.Title, currentDesignStyleApp);

            // The layout is built before GetContent so that listView and searchList exist when the
            // call's result is applied.
            Content = pageBase.PreparePanel(BuildLayout());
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

        private View BuildLayout()
        {
            Thickness paddingPlatform = currentDesignStyleList.PaddingPlatform;
            
            generalGridLayout = new Grid
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Padding = paddingPlatform,
                ColumnSpacing = 0,
                RowSpacing = 0,
                BackgroundColor = Color.Transparent,
                IsClippedToBounds = true,
                ColumnDefinitions = new ColumnDefinitionCollection
                {
                    new ColumnDefinition
                    {
                        // One full-width column with an Auto row and a Star row; searchGridLayout
                        // is later placed across both rows.
                        Width = new GridLength(1, GridUnitType.Star)
                    }
                },
                RowDefinitions = new RowDefinitionCollection
                {
                    new RowDefinition
                    {
                        Height = new GridLength(1, GridUnitType.Auto)
                    },
                    new RowDefinition
                    {
                        Height = new GridLength(1, GridUnitType.Star)
                    },
                }
            };
            
            listView = new ListViewDefault(currentDesignStyleList);

            // Configure list
            listView.VerticalOptions = LayoutOptions.FillAndExpand;
            listView.HorizontalOptions = LayoutOptions.FillAndExpand;
            // RowHeight adds the item padding to the platform row height: for example 44 plus a
            // top padding of 8 and a bottom padding of 8 gives 60, rounded to an int.
            listView.HeightRequest = currentDesignStyleList.List.RowHeightPlatform;
            listView.RowHeight = (int)Math.Round(
                    currentDesignStyleList.List.RowHeightPlatform +
                    currentDesignStyleList.List.ItemPaddingPlatform.Top +
                    currentDesignStyleList.List.ItemPaddingPlatform.Bottom
                );

            // Each row creates a ListCell, whose constructor calls the static BuildCellView, so
            // every row gets its own view tree.
            listView.ItemTemplate = new DataTemplate(typeof(ListCell));

            // Tapping drives navigation, and the selection handler only clears the selection.
            listView.ItemTapped += ListViewItemTapped;
            listView.ItemSelected += ListViewItemSelected;
            
            // The search row is rowHeight plus widthSpace above and below, so 40 + 2 * 2 = 44
            // units of fixed height.
            var rowHeight = 40d;
            var widthSpace = 2;
            searchGridLayout = new Grid
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Padding = 0,
                ColumnSpacing = 0,
                RowSpacing = 0,
                BackgroundColor = DesignStyleHelper.ConvertFromHex(currentDesignStyleApp.Background.BackgroundColor),
                IsClippedToBounds = true,
                ColumnDefinitions = new ColumnDefinitionCollection
                {
                    // 1 Searchbar
                    new ColumnDefinition
                    {
                        Width = new GridLength(1, GridUnitType.Star)
                    }
                },
                RowDefinitions = new RowDefinitionCollection
                {
                    new RowDefinition
                    {
                        Height = new GridLength(rowHeight + 2 * widthSpace, GridUnitType.Absolute)
                    },
                    new RowDefinition
                    {
                        Height = new GridLength(1, GridUnitType.Star)
                    }
                }
            };

            var searchButtonGridLayout = new Grid
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Padding = 0,
                ColumnSpacing = 0,
                RowSpacing = 0,
                BackgroundColor = DesignStyleHelper.ConvertFromHex(currentDesignStyleApp.Button.BackgroundColor),
                IsClippedToBounds = true,
                ColumnDefinitions = new ColumnDefinitionCollection
                {
                    // 1 Search image
                    new ColumnDefinition
                    {
                        // The image column is rowHeight (40) wide and holds a 30 by 30 image
                        // centred in it, with the entry filling the remaining width.
                        Width = new GridLength(rowHeight, GridUnitType.Absolute)
                    },
                    // 2 Searchbar
                    new ColumnDefinition
                    {
                        Width = new GridLength(1, GridUnitType.Star)
                    }
                },
                RowDefinitions = new RowDefinitionCollection
                {
                    new RowDefinition
                    {
                        Height = new GridLength(rowHeight + 2 * widthSpace, GridUnitType.Absolute)
                    }
                }
            };

            var searchImage = new Image
            {
                HeightRequest = rowHeight - 10,
                WidthRequest = rowHeight - 10,
                Margin = 0,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center,
                Aspect = Aspect.AspectFit,
                Source = ObvaDexManager.GetImageSourceFromPicturePageIndex(11)
            };
            searchButtonGridLayout.Children.Add(searchImage, 0, 1, 0, 1);

            var searchEntry = new EntryViewDefault(currentDesignStyleApp)
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Padding = new Thickness(0, widthSpace, 0, widthSpace)
            };
            searchEntry.Entry.Placeholder = SpecificResourcesAccessor.GetString("search");
            searchEntry.Entry.Keyboard = Keyboard.Plain;
            searchEntry.Entry.BackgroundColor = Color.White;
            // The text is lowercased and stripped of diacritics before filtering, so "Café" and
            // "cafe" give the same search.
            searchEntry.Entry.TextChanged += (sender, args) =>
            {
                var searchText = args.NewTextValue.ToLower().RemoveDiacritics();
                GetSearchList(searchText);
            };

            searchButtonGridLayout.Children.Add(searchEntry, 1, 2, 0, 1);

            noItemInListLabel = new LabelViewDefault(currentDesignStyleApp)
            {
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.Start,
                BackgroundColor = DesignStyleHelper.ConvertFromHex(currentDesignStyleApp.Button.BackgroundColor),
                IsVisible = false
            };
            noItemInListLabel.Label.FontSize = 18;
            noItemInListLabel.Label.Text = SpecificResourcesAccessor.GetString("SearchNoItemFound");
            noItemInListLabel.Label.TextColor = DesignStyleHelper.ConvertFromHex(currentDesignStyleApp.Button.TextColor);

            // listView and noItemInListLabel share row 1. The label is added later and so sits
            // over the list, and it is visible only when a search finds nothing.
            searchGridLayout.Children.Add(searchButtonGridLayout, 0, 0);
            searchGridLayout.Children.Add(listView, 0, 1);
            searchGridLayout.Children.Add(noItemInListLabel, 0, 1);
            
            // Spans column 0 and rows 0 to 1 of the outer grid, so the Auto row holds no other
            // content.
            generalGridLayout.Children.Add(searchGridLayout, 0, 1, 0, 2);
            
            // An empty list is bound at first. It is replaced when the server response arrives or
            // the search text changes.
            searchList = new List<FurnitureProjectContainer>();

            listView.ItemsSource = searchList;

            return generalGridLayout;
        }

        private void GetContent()
        {
            // Runs on the main thread so the waiting indicator is shown before the call is queued.
            Device.BeginInvokeOnMainThread(async () =>
            {
                var request = new ProjectsForFurnitureRequest
                {
                    EmployeeUser = MobileApp.Helpers.Settings.Account.Email,
                };

                var caller = new CallerWaiting(
                    CallKind.ObvaDexProjectsForFurniture,
                    UiHelper.LanguageForApiCall,
                    false,
                    request
                );

                pageBase.ShowWaiting();
                await pageBase.EnqueueCaller(caller);
            });
        }

        private void GetSearchList(string searchText)
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                // Typing before a response has been accepted leaves the list unchanged.
                if (searchList != null && projectsForFurnitureResponse != null)
                {
                    // IsRefreshing is turned off in the finally block, so the indicator is cleared
                    // even if filtering throws.
                    listView.IsRefreshing = true;
                    try
                    {
                        searchList.Clear();

                        // Each project is matched by substring after the same normalisation. For
                        // example, the name "Café Nord" becomes "cafe nord", which contains the
                        // search text "cafe". An empty search text keeps every project.
                        foreach (var project in projectsForFurnitureResponse.Projects)
                        {
                            if (string.IsNullOrEmpty(searchText) ||
                                project.ProjectName.ToLower().RemoveDiacritics()
                                    .Contains(searchText.ToLower().RemoveDiacritics()))
                            {
                                searchList.Add(project);
                            }
                        }

                        // OrderBy builds a new list using the default string comparer on the
                        // original names. The field then points at that new list, and the cleared
                        // list is no longer used.
                        searchList = searchList.OrderBy(x => x.ProjectName).ToList();

                        // The plain List raises no change notifications, so the source is set to
                        // null and then assigned again to make the view read the new contents.
                        listView.ItemsSource = null;
                        listView.ItemsSource = searchList;

                        if (searchList.Count > 0)
                        {
                            // Jumps to the first match without animation, so the list does not
                            // keep the scroll position of an earlier search.
                            listView.ScrollTo(searchList[0], ScrollToPosition.Start, false);
                            noItemInListLabel.IsVisible = false;
                        }
                        else
                        {
                            noItemInListLabel.IsVisible = true;
                        }
                    }
                    finally
                    {
                        listView.IsRefreshing = false;
                    }
                }
            });
        }

        /// <summary>
        /// Reads only the static currentDesignStyleList, so it can run from ListCell without a page
        /// instance.
        /// </summary>
        private static View BuildCellView()
        {
            var line = currentDesignStyleList;
            // The border is 2 units wide when items have a border and 0 otherwise. The value is
            // used only in the bordered branch below.
            var borderWidth = currentDesignStyleList.List.ItemHasBorder ? 2 : 0;
            var rowHeight = currentDesignStyleList.List.RowHeightPlatform;
            var hasAccessory = !currentDesignStyleList.List.IsAccessoryHidden;

            var lineLabel = new LabelExtendedViewDefault(line.List.ItemTitleLineCount, line)
            {
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill,
                BackgroundColor = DesignStyleHelper.ConvertFromHex(line.List.ItemBackgroundColor),
                IsClippedToBounds = true,
                Padding = line.List.ItemPaddingPlatform,
                Label =
                {
                    FontSize = SpecificUiConstants.ListItemTitleTextSize,
                    TextColor = DesignStyleHelper.ConvertFromHex(line.List.ItemTitleTextColor),
                    HorizontalTextAlignment = TextAlignment.Start,
                    VerticalOptions = LayoutOptions.CenterAndExpand
                }
            };
            // The label text comes from the ProjectName property of the row's binding context,
            // which is the FurnitureProjectContainer of that row.
            lineLabel.Label.SetBinding(Label.TextProperty, "ProjectName");
            
            var view = new Grid
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Padding = 0,
                ColumnSpacing = 0,
                RowSpacing = 0,
                BackgroundColor = DesignStyleHelper.ConvertFromHex(line.List.BackgroundColor),
                IsClippedToBounds = true,
                ColumnDefinitions = new ColumnDefinitionCollection
                {
                    new ColumnDefinition
                    {
                        Width = new GridLength(1, GridUnitType.Star)
                    },
                    new ColumnDefinition
                    {
                        Width = new GridLength(1, GridUnitType.Auto)
                    }
                },
                RowDefinitions = new RowDefinitionCollection
                {
                    new RowDefinition
                    {
                        Height = new GridLength(1, GridUnitType.Star)
                    }
                }
            };

            view.Children.Add(lineLabel, 0, 0);

            if (hasAccessory)
            {
                // The accessory is 30 units wide and one row high, and goes into the Auto column
                // to the right of the title.
                var accessoryCV = ListElement.PrepareAccessory(
                        30,
                        rowHeight,
                        view.BackgroundColor
                    );
                view.Children.Add(accessoryCV, 1, 0);
            }

            ContentView result = new ContentView
            {
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill,
                BackgroundColor = DesignStyleHelper.ConvertFromHex(line.List.BackgroundColor),
                Padding = 0
            };

            // With a border, an inner ContentView in the border colour, padded by 2 units,
            // surrounds the grid, so a 2-unit frame of border colour shows around each row.
            if (line.List.ItemHasBorder)
            {
                var result2 = new ContentView
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    BackgroundColor = DesignStyleHelper.ConvertFromHex(line.List.ItemBorderColor),
                    Padding = borderWidth,
                    Content = view
                };

                result.Content = result2;
            }
            else
            {
                result.Content = view;
            }

            return result;
        }

        private async void ListViewItemTapped(object sender, ItemTappedEventArgs args)
        {
            // Taps that the double-tap checker rejects end here, without navigating.
            if (!DoubleTapChecker.CheckDoubleTap())
            {
                return;
            }

            if (args.Item is FurnitureProjectContainer cnt)
            {
                // The selected project id and the current content height are stored on the
                // ObvaDexManager instance before the furniture page is created.
                ObvaDexManager.Instance().SelectedProjectIdInFurniture = cnt.Id;
                ObvaDexManager.Instance().LayoutFullHeight = Content.Height;

                // The target page element is found in the current data content by its tag name,
                // and its Element is used directly.
                var element = DataContentSearchHelper
                    .GetDataContentPageElementFromTagName(
                        LogicState.CurrentDataContent,
                        "obvadex.furnituresbyproject"
                    ).Element;
                var page = new FurnitureObvaDex(
                        element,
                        false,
                        PageAnimationType.SlideFromRight
                    );
                // The bar title is replaced with the tapped project's name, formatted with the
                // app-wide page style.
                page.Title = UiHelper.FormatBarTitle(cnt.ProjectName, currentDesignStyleApp);
                await NavigationState.NavigationPage.Navigation.PushAsync(page);
            }
        }

        private void ListViewItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            // Clearing the selection keeps rows from staying highlighted. Setting null raises
            // ItemSelected again with no item, and that event only repeats this assignment.
            listView.SelectedItem = null;
        }

        #region IApiCallerDone

        public void TaskDone(CallerWaiting callerWaiting, object result, Exception raisedException)
        {
            // The outcome is handed to pageBase, and nothing happens if pageBase is null.
            pageBase?.TaskDone(callerWaiting, result, raisedException);
        }

        public void CallInvalidResult(CallerWaiting callerWaiting, object result)
        {
            if (callerWaiting == null)
            {
                throw new ArgumentNullException("callerWaiting");
            }

            // The same network-error alert is shown whatever the invalid result contains.
            Device.BeginInvokeOnMainThread(async () =>
            {
                await NavigationState.NavigationPage.DisplayAlert(
                    GlobalResources.GeneralInformation,
                    GlobalResources.NetworkError,
                    GlobalResources.Ok
                );
            });
        }

        public void CallResultOk(CallerWaiting callerWaiting, object result)
        {
            if (callerWaiting == null)
            {
                throw new ArgumentNullException("callerWaiting");
            }

            // Only the project call is handled. HideWaiting still runs for any call kind,
            // including when the result is not accepted.
            if (callerWaiting.CallKind == CallKind.ObvaDexProjectsForFurniture)
            {
                // A result of another type becomes null here, so nothing is bound and the list
                // stays as it was.
                var apiResult = result as ProjectsForFurnitureResponse;

                if (apiResult != null && CheckIfNoWarningAndError(apiResult))
                {
                    projectsForFurnitureResponse = apiResult;
                    Device.BeginInvokeOnMainThread(
                        () =>
                        {
                            // Add these projects in list
                            listView.ItemsSource = null;
                            // The Projects are bound directly, in response order and not through
                            // searchList. The sorted, filtered view appears only after the search
                            // text first changes.
                            listView.ItemsSource = projectsForFurnitureResponse.Projects; 
                        }
                    );
                }
            }

            pageBase?.HideWaiting();
        }

        /// <summary>
        /// Verify the state of the api call.
        /// Checks if there are no warning or errors. Displays an alert in that case.
        /// </summary>
        /// <param name="responseBase">Response base.</param>
        public bool CheckIfNoWarningAndError(ResponseBase responseBase)
        {
            // Messages are concatenated, errors before warnings, each followed by a newline. For
            // example, one error "A" and one warning "B" give "A\nB\n". Any single item, even one
            // with an empty message, makes the text non-empty and leads to the alert and a false
            // return.
            string errorsOrWarnings = string.Empty;

            foreach (ResponseStatusItem error in responseBase.Errors)
            {
                errorsOrWarnings = errorsOrWarnings + error.Message + "\n";
            }

            foreach (ResponseStatusItem warning in responseBase.Warnings)
            {
                errorsOrWarnings = errorsOrWarnings + warning.Message + "\n";
            }

            // The alert is queued on the main thread, and the method returns false at once without
            // waiting for the user to dismiss it.
            if (errorsOrWarnings != string.Empty)
            {
                Device.BeginInvokeOnMainThread(async () =>
                {
                    await NavigationState.NavigationPage.DisplayAlert(
                        GlobalResources.GeneralInformation,
                        errorsOrWarnings,
                        GlobalResources.Ok
                    );
                });

                return false;
            }
            return true;
        }

        public Uri AlternativeWebpage(CallerWaiting callerWaiting)
        {
            // The same fixed address is returned for every caller, and the argument is not read.
            return new Uri("http://www.vendor.example/");
        }

        #endregion

        /// <summary>
        /// Each instance builds a fresh view from the static style when the list creates a row.
        /// </summary>
        private class ListCell : ViewCell
        {
            public ListCell()
            {
                View = BuildCellView();
            }
        }
    }
}
