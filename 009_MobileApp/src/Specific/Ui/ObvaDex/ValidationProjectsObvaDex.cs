/*
 * Loads the projects awaiting validation for the signed-in project manager and shows them as a
 * tappable list. The constructor builds a scrollable grid and calls UpdateContent, which sends a
 * request keyed by the account email through PageBase. The result comes back through the
 * IApiCallerDone callbacks. CallResultOk rejects responses that carry errors or warnings;
 * otherwise it fills the list on the main thread, rebuilds the ListView and resizes the grid rows.
 * Cells read the static Element and Response on ProjectListCell, so both must be set before the
 * item template creates any cell. A tap stores the project id in the ObvaDexManager singleton and
 * pushes the employee list page, and the data is reloaded when that child page pops.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Xamarin.Forms;
using FFImageLoading.Forms;

using MobileApp.Resources;
using MobileApp.Common.ApiContainer;
using MobileApp.Common.Enums;
using MobileApp.Logic.Service;
using MobileApp.Ui.Extension;
using MobileApp.Ui.Container;
using MobileApp.Ui.Platform;
using MobileApp.Ui.ViewElement;
using MobileApp.Specific.Logic.ObvaDex;

using WelvaVan.DataObjects.Business;
using WelvaVan.DataObjects;
using WelvaVan.DataObjects.Business.Containers;
using MobileApp.Ui.Helper;
using MobileApp.Ui;
using MobileApp.Logic;
using MobileApp.Ui.DefaultView;
using MobileApp.Helpers;

namespace MobileApp.Specific.Ui.ObvaDex
{
    /// <summary>
    /// The page is its own IApiCallerDone, so the caller enqueued in UpdateContent reports back to
    /// the callbacks in the Content region.
    /// </summary>
    public class ValidationProjectsObvaDex : ContentPageExtended, IApiCallerDone
    {
        /// <summary>
        /// Shows and hides the waiting indicator, queues API callers and receives TaskDone
        /// forwards.
        /// </summary>
        private PageBase pageBase;
        private DataContentPageElement contentElement;

        private bool firstAppearing = true;
        /// <summary>
        /// Static, so every new instance overwrites the design style shared by all pages of this
        /// type; the list style comes from this page's content element.
        /// </summary>
        private static DesignStylePage currentDesignStyleList;
        /// <summary>
        /// Static as well; holds the app-wide default page style used for background, title bar and
        /// subtitle label.
        /// </summary>
        private static DesignStylePage currentDesignStyleApp;

        /// <summary>
        /// Last accepted response, handed to the cells so they can map each project State to a
        /// picture and color.
        /// </summary>
        private ValidationProjectsForPmResponse response;

        private ListViewDefault listView;
        /// <summary>
        /// Backs the ListView's ItemsSource; it is cleared and refilled in place on each successful
        /// load.
        /// </summary>
        private List<ProjectCellElement> list;
        private Grid generalGridLayout;
        private LabelExtendedViewDefault titleLabel;

        public ValidationProjectsObvaDex(
            DataContentPageElement contentElement,
            bool isModal,
            PageAnimationType pageAnimation) 
            : base(pageAnimation, contentElement, contentElement.DesignStylePageSafe())
        {
            if (contentElement == null)
                throw new ArgumentNullException("contentElement");
            this.contentElement = contentElement;

            IsModal = isModal;
            UiHelper.RefreshNavigationAndStatusBar(contentElement);

            // PageBase wraps this page and supplies the waiting overlay and call queue that
            // UpdateContent and CallResultOk use.
            pageBase = new PageBase(this, true, contentElement.DesignStylePageSafe());
            currentDesignStyleList = contentElement.DesignStylePageSafe();
            currentDesignStyleApp = LogicState.CurrentDataContent.DesignStyleSafe().PageDefault;

            // Page background color
            BackgroundColor = DesignStyleHelper.ConvertFromHex(currentDesignStyleApp.Background.BackgroundColor);

            // Title page
            this.Title = UiHelper.FormatBarTitle(string.Empty, currentDesignStyleApp);

            // The layout is built before the list exists; the ListView is only added once data
            // arrives.
            Content = pageBase.PreparePanel(BuildLayout(), false);

            // list content
            this.list = new List<ProjectCellElement>();

            // Starts the first load; it is dispatched to the main thread, so the constructor
            // returns before the request is queued.
            UpdateContent();

            pageBase.OnAppearing();
        }

        #region Life cycle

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

        /// <summary>
        /// Returning from the employee list reloads the projects, so state pictures and colors
        /// reflect any validation done there.
        /// </summary>
        public override void PageActivatedAfterChildPop()
        {
            base.PageActivatedAfterChildPop();

            UpdateContent();
        }

        #endregion

        #region Layout

        private View BuildLayout()
        {
            Thickness pagePadding = currentDesignStyleApp.PaddingPlatform;
            // Widens the platform page padding by 5 horizontally and 10 vertically; for a padding
            // of 10 on every side this gives 15, 20, 15, 20.
            Thickness commonPadding = new Thickness(pagePadding.Left + 5, pagePadding.Top + 10, pagePadding.Right + 5, pagePadding.Bottom + 10);

            // One star column and two Auto rows: row 0 holds the subtitle label and row 1 the
            // ListView. CallResultOk later overrides both heights.
            generalGridLayout = new Grid
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Padding = pagePadding,

                ColumnSpacing = 0,
                RowSpacing = 0,
                BackgroundColor = Color.Transparent,
                IsClippedToBounds = true,

                ColumnDefinitions = new ColumnDefinitionCollection() {
                    new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Star) },
                },
                RowDefinitions = new RowDefinitionCollection()
                {
                    new RowDefinition() { Height = new GridLength(1, GridUnitType.Auto) },
                    new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) },
                }
            };

            // Starts empty; CallResultOk fills it with the response subtitle, or collapses its row
            // when there is none.
            titleLabel = new LabelExtendedViewDefault(currentDesignStyleApp.List.ItemTitleLineCount, currentDesignStyleApp)
            {
                // Label body content
                Label = {
                    Text = string.Empty,
                    TextColor = DesignStyleHelper.ConvertFromHex(currentDesignStyleApp.Text.TextColor),
                    FontSize = DesignStyleHelper.TextSizePlatform("Medium", typeof(Label)),
                    FontAttributes = FontAttributes.Bold,
                    HorizontalTextAlignment = TextAlignment.Start,
                },
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Fill,
                Padding = commonPadding,
                IsClippedToBounds = true,
            };

            titleLabel.Label.VerticalOptions = LayoutOptions.CenterAndExpand;

            // Column 0 to 1 and row 0 to 1, so the label takes the single cell of the first row.
            generalGridLayout.Children.Add(titleLabel, 0, 1, 0, 1);

            // Add content to scroll view
            return new ScrollView()
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.Fill,

                Content = generalGridLayout,
            };
        }

        /// <summary>
        /// Rebuilds the ListView from scratch on every successful load, so the height request and
        /// the static cell inputs match the current list.
        /// </summary>
        private void CreateAndAddListView()
        {
            // Detaches the previous ListView so repeated refreshes do not stack several lists in
            // row 1.
            if (listView != null)
            {
                generalGridLayout.Children.Remove(listView);
                listView = null;
            }

            listView = new ListViewDefault(currentDesignStyleList)
            {
                VerticalOptions = LayoutOptions.Start,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };

            // Row height is the platform row height plus the item's top and bottom padding,
            // rounded; for 60 with 5 and 5 this gives 70.
            listView.RowHeight = (int)Math.Round(currentDesignStyleList.List.RowHeightPlatform + currentDesignStyleList.List.ItemPaddingPlatform.Top + currentDesignStyleList.List.ItemPaddingPlatform.Bottom);
            // The list sits inside a ScrollView, so it is sized to show every row at once; on
            // Android one extra unit per row is added. With 70 and 4 projects this gives 280, or
            // 284 on Android.
            listView.HeightRequest = (listView.RowHeight * list.Count()) + (Device.RuntimePlatform == Device.Android ? list.Count() : 0);

            // Static inputs for ProjectListCell: the cell constructor reads Element's design style
            // and OnBindingContextChanged reads Response. They must be set before ItemsSource
            // causes cells to be created.
            ProjectListCell.Element = DataContentSearchHelper.GetDataContentPageElementFromTagName(LogicState.CurrentDataContent, "obvadex.validation_project_list", false).Element;
            ProjectListCell.Response = this.response;
            listView.ItemTemplate = new DataTemplate(typeof(ProjectListCell));

            listView.ItemTapped += this.ListViewItemTapped;
            listView.ItemSelected += this.ListViewItemSelected;
            listView.ItemsSource = list;

            // Places the list in row 1, below the subtitle.
            generalGridLayout.Children.Add(listView, 0, 1, 1, 2);
        }

        private async void ListViewItemTapped(object sender, ItemTappedEventArgs args)
        {
            // A tap that CheckDoubleTap rejects is ignored, so rapid taps do not push the next
            // page twice.
            if (!DoubleTapChecker.CheckDoubleTap())
                return;

            if (args.Item is ProjectCellElement projectCell)
            {
                // The chosen id is kept in the manager singleton rather than passed to the page,
                // so it must be set before the page is created and pushed.
                ObvaDexManager.Instance().SelectedProjectId = projectCell.Id;

                Page page = PageManager.CreatePageElement(
                        null, 
                        PageType.Normal, 
                        DataContentSearchHelper.GetDataContentPageElementFromTagName(LogicState.CurrentDataContent, "obvadex.validation_employee_list", false).Element,
                        null, 
                        true,
                        false,
                        PageAnimationType.SlideFromRight
                    );

                await NavigationState.NavigationPage.Navigation.PushAsync(page);
            }
        }

        /// <summary>
        /// Clearing the selection keeps tapped rows from staying highlighted; navigation is driven
        /// by ItemTapped alone.
        /// </summary>
        private void ListViewItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            this.listView.SelectedItem = null;
        }

        #endregion

        #region Content

        private void UpdateContent()
        {
            // Runs on the main thread because ShowWaiting touches the UI; the request only
            // identifies the project manager by account email.
            Device.BeginInvokeOnMainThread(async () => {
                ValidationProjectsForPmRequest request = new ValidationProjectsForPmRequest()
                {
                    ProjectManagerUser = Settings.Account.Email,
                };

                // This CallKind is the one CallResultOk checks before it reads the result.
                CallerWaiting worker = new CallerWaiting(CallKind.ObvaDexValidationProjectsForPm, UiHelper.LanguageForApiCall, false, request);
                pageBase.ShowWaiting();
                await pageBase.EnqueueCaller(worker);
            });
        }

        public void TaskDone(CallerWaiting callerWaiting, object result, Exception raisedException)
        {
            // Hands completion to PageBase, which in turn reaches CallResultOk or
            // CallInvalidResult.
            pageBase?.TaskDone(callerWaiting, result, raisedException);
        }

        public void CallInvalidResult(CallerWaiting callerWaiting, object result)
        {
            if (callerWaiting == null)
                throw new ArgumentNullException("callerWaiting");

            // An invalid result only shows a generic network-error alert; the current list is left
            // unchanged.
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
                throw new ArgumentNullException("callerWaiting");

            // Results of any other call kind, or of any other type, are not applied, but the
            // waiting indicator is still hidden below.
            if (callerWaiting.CallKind == CallKind.ObvaDexValidationProjectsForPm)
            {
                if (result is ValidationProjectsForPmResponse response)
                {
                    // Show dialog
                    if (CheckIfNoWarningAndError(response))
                    {
                        // Stored before the UI work so CreateAndAddListView can pass it to the
                        // cells through ProjectListCell.Response.
                        this.response = response;

                        Device.BeginInvokeOnMainThread(() =>
                        {
                            this.Title = UiHelper.FormatBarTitle(response.Title, currentDesignStyleApp);

                            if (!string.IsNullOrEmpty(response.Subtitle))
                            {
                                this.titleLabel.Label.Text = response.Subtitle;
                            }
                            else
                            {
                                // Without a subtitle the first row is collapsed to zero height so
                                // the list starts at the top.
                                this.generalGridLayout.RowDefinitions[0].Height = 0;
                            }

                            if (this.list != null)
                            {
                                // Clearing first keeps a reload from duplicating projects already
                                // shown.
                                this.list.Clear();

                                foreach (ValidationProjectContainer project in response.Projects)
                                {
                                    this.list.Add(new ProjectCellElement()
                                    {
                                        Id = project.Id,
                                        Name1 = project.Name1,
                                        Name2 = project.Name2,
                                        State = project.State,
                                    });
                                }

                                // The ListView is rebuilt after the list is filled, because its
                                // HeightRequest is computed from list.Count().
                                CreateAndAddListView();
                                // Row 1 is fixed to the list's computed height so the ScrollView
                                // can scroll over the full content.
                                generalGridLayout.RowDefinitions[1].Height = listView.HeightRequest;
                            }
                        });
                    }
                }
            }

            // Runs on the calling thread, so it can run before the queued main-thread block has
            // built the list.
            pageBase?.HideWaiting();
        }

        /// <summary>
        /// Joins every error message and then every warning message, each followed by a newline;
        /// one error "A" and one warning "B" give "A\nB\n". Any entry, even one with an empty
        /// message, makes the text non-empty, so a single alert is shown and false is returned.
        /// Only when both collections are empty does it return true.
        /// </summary>
        public bool CheckIfNoWarningAndError(ResponseBase responseBase)
        {
            string errorsOrWarnings = string.Empty;

            foreach (ResponseStatusItem error in responseBase.Errors)
            {
                errorsOrWarnings += error.Message + "\n";
            }

            foreach (ResponseStatusItem warning in responseBase.Warnings)
            {
                errorsOrWarnings += warning.Message + "\n";
            }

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
            return new Uri("http://www.company.example/");
        }

        #endregion

        #region Inner objects

        private enum ViewSubKind
        {
            ProjectManagerValidation = 0,
        }

        #endregion

        #region List item

        /// <summary>
        /// Flat copy of one project for binding; State is used as an index into the response's
        /// state picture and color lists.
        /// </summary>
        public class ProjectCellElement
        {
            public int Id { get; set; }
            public string Name1 { get; set; }
            public string Name2 { get; set; }
            public int State { get; set; }
        }

        /// <summary>
        /// Created by the DataTemplate with no arguments, which is why its inputs come from the
        /// static Element and Response instead of constructor parameters.
        /// </summary>
        public class ProjectListCell : ViewCell
        {
            internal static DataContentPageElement Element { get; set; }
            internal static ValidationProjectsForPmResponse Response { get; set; }

            private LabelExtendedViewDefault title;
            private LabelExtendedViewDefault subTitle;
            private Image statePictogram;
            private VisualElement mainContainer;

            private Grid cellGrid;

            private DesignStylePage currentDesign;

            public ProjectListCell()
            {
                // Needs Element to be set before construction; the design style read here drives
                // every color, font and size in BuildCellView.
                this.currentDesign = ProjectListCell.Element.DesignStylePageSafe();

                View = BuildCellView();
            }

            protected override void OnBindingContextChanged()
            {
                base.OnBindingContextChanged();

                // The binding context can be null when a cell is detached, so the null case
                // returns without changing the cell.
                ProjectCellElement project = (ProjectCellElement)BindingContext;
                if (project == null)
                {
                    return;
                }

                this.title.Label.Text = project.Name1;
                this.subTitle.Label.Text = project.Name2;

                // The picture is applied only when the list is present and has an entry at that
                // index; with 3 pictures, State 2 uses index 2, while State 3 keeps the current
                // image.
                if (Response.StatesPictures != null && Response.StatesPictures.Count > project.State)
                {
                    statePictogram.Source = ObvaDexManager.GetImageSourceFromPicturePageIndex(Response.StatesPictures[project.State]);
                }

                // The same index rule applies to colors; the color goes to mainContainer, so it
                // fills the area inside the border and item padding.
                if (Response.StatesBgColor != null && Response.StatesBgColor.Count > project.State)
                {
                    mainContainer.BackgroundColor = DesignStyleHelper.ConvertFromHex(Response.StatesBgColor[project.State]);
                }
            }

            private View BuildCellView()
            {
                // Three columns: a fixed pictogram column, a star text column, and a fixed 35-unit
                // accessory column.
                int statusPictogramWidth = ObvaDexManager.StatusPictogramWidth;
                int accessoryViewWidth = 35;

                DesignStylePage designElement = this.currentDesign;
                // A 2-unit border is used only when the style asks for one; this value becomes the
                // padding of the border layer further down.
                int imageBolderSize = designElement.List.ItemHasBorder ? 2 : 0;

                // Row height
                double rowHeight = designElement.List.RowHeightPlatform;
                // Used to size the accessory image and its container; it matches the ListView row
                // height when the padding sum is whole.
                rowHeight += (int)Math.Round(designElement.List.ItemPaddingPlatform.Top + designElement.List.ItemPaddingPlatform.Bottom);

                // General padding
                Thickness pagePadding = designElement.PaddingPlatform;
                // Adds 5 on every side to the page padding inside each cell.
                Thickness defaultPadding = new Thickness(pagePadding.Left + 5, pagePadding.Top + 5, pagePadding.Right + 5, pagePadding.Bottom + 5);

                // Main container
                RelativeLayout mainRelativeLayout = new RelativeLayout() { IsClippedToBounds = true };
                StackLayoutDefault mainStackLayout = new StackLayoutDefault() { Orientation = StackOrientation.Horizontal, HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.FillAndExpand };

                // Cell grid
                this.cellGrid = new Grid
                {
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Padding = defaultPadding,

                    ColumnSpacing = 0,
                    RowSpacing = 0,
                    BackgroundColor = Color.Transparent,
                    IsClippedToBounds = true,
                    ColumnDefinitions = new ColumnDefinitionCollection() {
                        new ColumnDefinition() { Width = new GridLength(statusPictogramWidth) },
                        new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Star) },
                        new ColumnDefinition() { Width = new GridLength(accessoryViewWidth) },
                    },
                    RowDefinitions = new RowDefinitionCollection()
                    {
                        new RowDefinition { Height = new GridLength(1, GridUnitType.Star) },
                        new RowDefinition { Height = new GridLength(1, GridUnitType.Star) },
                    }
                };

                this.statePictogram = new Image()
                {
                    HeightRequest = statusPictogramWidth,
                    WidthRequest = statusPictogramWidth,
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalOptions = LayoutOptions.Center,
                    Aspect = Aspect.AspectFit
                };

                this.title = new LabelExtendedViewDefault(designElement.List.ItemTitleLineCount, designElement)
                {
                    // Container
                    HorizontalOptions = LayoutOptions.Fill,
                    VerticalOptions = LayoutOptions.Fill,
                    BackgroundColor = DesignStyleHelper.ConvertFromHex(designElement.List.ItemBackgroundColor),
                    IsClippedToBounds = true,
                    Padding = 0,

                    // Label body content
                    Label = {
                        FontSize = DesignStyleHelper.TextSizePlatform("Medium", typeof(Label)),
                        TextColor = DesignStyleHelper.ConvertFromHex(designElement.List.ItemTitleTextColor),
                        HorizontalTextAlignment = TextAlignment.Start
                    },
                };

                this.title.Label.VerticalOptions = LayoutOptions.CenterAndExpand;
                MobileApp.Ui.Helper.UiHelper.ApplyFontFamily(this.title.Label, currentDesign.List.ItemTitleFont);

                this.subTitle = new LabelExtendedViewDefault(designElement.List.ItemTitleLineCount, designElement)
                {
                    // Container
                    HorizontalOptions = LayoutOptions.Fill,
                    VerticalOptions = LayoutOptions.Fill,
                    BackgroundColor = DesignStyleHelper.ConvertFromHex(designElement.List.ItemBackgroundColor),
                    IsClippedToBounds = true,
                    Padding = 0,

                    // Label body content
                    Label = {
                        FontSize = DesignStyleHelper.TextSizePlatform("Medium", typeof(Label)),
                        TextColor = DesignStyleHelper.ConvertFromHex(designElement.List.ItemSubtitleTextColor),
                        HorizontalTextAlignment = TextAlignment.Start
                    },
                };

                this.subTitle.Label.VerticalOptions = LayoutOptions.CenterAndExpand;
                MobileApp.Ui.Helper.UiHelper.ApplyFontFamily(this.subTitle.Label, currentDesign.List.ItemSubtitleFont);

                // Accessory view
                ContentView accessoryViewContainer = new ContentView
                {
                    VerticalOptions = LayoutOptions.Start,
                    HorizontalOptions = LayoutOptions.Start,
                    BackgroundColor = Color.Transparent,
                    HeightRequest = rowHeight,
                    WidthRequest = accessoryViewWidth,
                    Padding = new Thickness(5, 0, 5, 0),

                    Content = new ImageDefault()
                    {
                        Source = PlatformHelper.Picture("accessory_view_disclosure"),
                        HorizontalOptions = LayoutOptions.Start,
                        Aspect = Aspect.AspectFit,
                        HeightRequest = rowHeight,
                        WidthRequest = accessoryViewWidth
                    }
                };

                // Cell content
                cellGrid.Children.Add(this.statePictogram, 0, 1, 0, 1);
                // Title and subtitle share column 1, one per star row, so each gets half of the
                // cell height.
                cellGrid.Children.Add(this.title, 1, 2, 0, 1);
                cellGrid.Children.Add(this.subTitle, 1, 2, 1, 2);
                
                // When the accessory is hidden only the view is skipped; column 2 stays reserved
                // at 35 units.
                if(!designElement.List.IsAccessoryHidden)
                    cellGrid.Children.Add(accessoryViewContainer, 2, 3, 0, 2);
                mainStackLayout.Children.Add(this.cellGrid);

                // Outermost layer: it paints the list background color and insets its content by
                // the item padding, which leaves the gap between rows.
                ContentView backgroungContainer = new ContentView
                {
                    HorizontalOptions = LayoutOptions.Fill,
                    VerticalOptions = LayoutOptions.Fill,
                    BackgroundColor = DesignStyleHelper.ConvertFromHex(designElement.List.BackgroundColor),

                    Padding = designElement.List.ItemPaddingPlatform
                };

                // The stack is pinned to the top-left and sized to the full width and height of
                // the relative layout.
                mainRelativeLayout.Children.Add(
                    mainStackLayout,
                    Constraint.Constant(0),
                    Constraint.Constant(0),
                    Constraint.RelativeToParent(p => p.Width),
                    Constraint.RelativeToParent(p => p.Height)
                );

                if (designElement.List.ItemHasBorder)
                {
                    // The border color shows through as a frame whose width equals this padding
                    // around the relative layout.
                    ContentView imageBorderContainer = new ContentView()
                    {
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                        VerticalOptions = LayoutOptions.FillAndExpand,
                        BackgroundColor = DesignStyleHelper.ConvertFromHex(designElement.List.ItemBorderColor),
                        Content = mainRelativeLayout,
                        Padding = imageBolderSize
                    };

                    backgroungContainer.Content = imageBorderContainer;
                }
                else
                {
                    backgroungContainer.Content = mainRelativeLayout;
                }

                // The relative layout is kept as the layer that OnBindingContextChanged recolors
                // for each project state.
                mainContainer = mainRelativeLayout;

                // The nesting is: background container, then the optional border, then the
                // relative layout, then the stack, then the grid.
                return backgroungContainer;
            }
        }

        #endregion
    }
}
