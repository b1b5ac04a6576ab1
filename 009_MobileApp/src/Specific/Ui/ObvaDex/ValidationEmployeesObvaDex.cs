/*
 * Shows the employees whose entries await validation, fetched from the server for either a
 * superior or, when a project is selected in ObvaDexManager, a project manager. The constructor
 * builds a scrollable grid with a title row and an empty list row, picks the mode from the
 * selected project id, and calls UpdateContent, which queues a ValidationEmployeesRequest on
 * pageBase behind a waiting indicator. When the call succeeds, CallResultOk copies the employees
 * into EmployeeCellElement items and rebuilds the ListView. Its EmployeeListCell rows read their
 * design element and their state pictures and colors from static properties set just before.
 * Tapping a row stores the employee and project in ObvaDexManager, sets the day page's mode and
 * pushes the day list; when a child page is popped, the list is fetched again.
 */
using WelvaVan.DataObjects;
using WelvaVan.DataObjects.Business;
using WelvaVan.DataObjects.Business.Containers;
using MobileApp.Specific.Logic.ObvaDex;
using MobileApp.Ui;
using MobileApp.Ui.Extension;
using Xamarin.Forms;
using MobileApp.Ui.Container;
using MobileApp.Ui.Helper;
using MobileApp.Ui.Platform;
using MobileApp.Resources;
using MobileApp.Common.ApiContainer;
using MobileApp.Common.Enums;
using MobileApp.Helpers;
using MobileApp.Logic;
using MobileApp.Logic.Service;
using MobileApp.Ui.DefaultView;
using MobileApp.Ui.ViewElement;
using SkiaSharp;
using System;
using System.Collections.Generic;
using System.Linq;
using static MobileApp.Specific.Logic.ObvaDex.ObvaDexManager;

namespace MobileApp.Specific.Ui.ObvaDex
{
    public class ValidationEmployeesObvaDex : ContentPageExtended, IApiCallerDone
    {
        /// <summary>
        /// Flat copy of one employee from the response; State is used as an index into the
        /// response's StatesPictures and StatesBgColor lists.
        /// </summary>
        public class EmployeeCellElement
        {
            public int Id { get; set; }
            public string Name1 { get; set; }
            public string Name2 { get; set; }
            public int State { get; set; }
        }

        /// <summary>
        /// One list row: state pictogram on the left, two name lines in the middle and an optional
        /// disclosure arrow on the right, with the row background taken from the employee's state.
        /// </summary>
        public class EmployeeListCell : ViewCell
        {
            /// <summary>
            /// Shared by every cell; CreateAndAddListView must set both Element and Response before
            /// the template builds cells, since the constructor reads Element and each binding
            /// reads Response.
            /// </summary>
            internal static DataContentPageElement Element { get; set; }
            internal static ValidationEmployeesResponse Response { get; set; }

            private LabelExtendedViewDefault title, subTitle;
            private Image statePictogram;
            /// <summary>
            /// Holds the RelativeLayout inside any border, whose background is replaced per state
            /// in OnBindingContextChanged.
            /// </summary>
            private VisualElement mainContainer;
            private Grid cellGrid;
            private DesignStylePage currentDesign;

            public EmployeeListCell()
            {
                currentDesign = Element.DesignStylePageSafe();
                View = BuildCellView();
            }

            protected override void OnBindingContextChanged()
            {
                base.OnBindingContextChanged();

                // A null context returns early and leaves the labels, picture and colors as they
                // are.
                var employee = (EmployeeCellElement)BindingContext;
                if (employee == null)
                {
                    return;
                }
                title.Label.Text = employee.Name1;
                subTitle.Label.Text = employee.Name2;

                // The state picks a picture by index only when the list is long enough: with three
                // pictures, State 2 uses the third and State 3 sets none.
                if (Response.StatesPictures != null && Response.StatesPictures.Count > employee.State)
                {
                    statePictogram.Source = ObvaDexManager.GetImageSourceFromPicturePageIndex(Response.StatesPictures[employee.State]);
                }

                // Same index rule for the background; the hex string at the State position is
                // applied to the RelativeLayout, not to the outer padded container, so the item
                // padding keeps the list background color.
                if (Response.StatesBgColor != null && Response.StatesBgColor.Count > employee.State)
                {
                    mainContainer.BackgroundColor = DesignStyleHelper.ConvertFromHex(Response.StatesBgColor[employee.State]);
                }
            }

            private View BuildCellView()
            {
                int rightPictogramWidth = ObvaDexManager.StatusPictogramWidth;
                int accessoryWidth = 35;

                var pageDesign = currentDesign;
                // Border thickness is 2 when ItemHasBorder is set, else 0; it becomes the padding
                // of the border view built below, so the border color shows around the content.
                var borderWidth = pageDesign.List.ItemHasBorder ? 1 * 2 : 0;
                double rowHeight = pageDesign.List.RowHeightPlatform;
                // Row height includes the vertical item padding, rounded: RowHeightPlatform 44
                // with padding 4.5 top and bottom gives 44 + 9 = 53. CreateAndAddListView computes
                // the list's RowHeight from the same values.
                rowHeight += (int)Math.Round(pageDesign.List.ItemPaddingPlatform.Top + pageDesign.List.ItemPaddingPlatform.Bottom);

                var padding = pageDesign.PaddingPlatform;
                // Grid padding is the page padding plus 5 on each side, e.g. 10 becomes 15.
                var paddingItem = new Thickness(padding.Left + 5, padding.Top + 5, padding.Right + 5, padding.Bottom + 5);

                var view = new RelativeLayout()
                {
                    IsClippedToBounds = true
                };
                var layout = new StackLayoutDefault()
                {
                    Orientation = StackOrientation.Horizontal,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                };

                // Three columns: the pictogram at StatusPictogramWidth, the names taking the rest,
                // and 35 for the accessory; two equal rows hold the title and subtitle.
                cellGrid = new Grid
                {
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    HorizontalOptions = LayoutOptions.FillAndExpand,

                    Padding = paddingItem,
                    ColumnSpacing = 0,
                    RowSpacing = 0,
                    BackgroundColor = Color.Transparent,
                    IsClippedToBounds = true,

                    ColumnDefinitions = new ColumnDefinitionCollection
                    {
                        new ColumnDefinition { Width = new GridLength(rightPictogramWidth, GridUnitType.Absolute) },
                        new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                        new ColumnDefinition { Width = new GridLength(accessoryWidth, GridUnitType.Absolute) },
                    },
                    RowDefinitions = new RowDefinitionCollection
                    {
                        new RowDefinition { Height = new GridLength(1, GridUnitType.Star) },
                        new RowDefinition { Height = new GridLength(1, GridUnitType.Star) },
                    }
                };

                // Square image sized to the pictogram column; its Source is set only when a state
                // picture exists for the bound state.
                statePictogram = new Image
                {
                    HeightRequest = rightPictogramWidth,
                    WidthRequest = rightPictogramWidth,
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalOptions = LayoutOptions.Center,
                    Aspect = Aspect.AspectFit,
                };

                title = new LabelExtendedViewDefault(pageDesign.List.ItemTitleLineCount, pageDesign)
                {
                    HorizontalOptions = LayoutOptions.Fill,
                    VerticalOptions = LayoutOptions.Fill,
                    BackgroundColor = DesignStyleHelper.ConvertFromHex(pageDesign.List.ItemBackgroundColor),
                    IsClippedToBounds = true,
                    Padding = 0,

                    Label =
                    {
                        FontSize = DesignStyleHelper.TextSizePlatform("Medium", typeof(Label)),
                        TextColor = DesignStyleHelper.ConvertFromHex(pageDesign.List.ItemTitleTextColor),
                        HorizontalTextAlignment = TextAlignment.Start,
                    }
                };
                title.Label.VerticalOptions = LayoutOptions.CenterAndExpand;
                UiHelper.ApplyFontFamily(title.Label, pageDesign.List.ItemTitleFont);

                // The subtitle uses ItemTitleLineCount like the title, but its own text color and
                // font.
                subTitle = new LabelExtendedViewDefault(pageDesign.List.ItemTitleLineCount, pageDesign)
                {
                    HorizontalOptions = LayoutOptions.Fill,
                    VerticalOptions = LayoutOptions.Fill,
                    BackgroundColor = DesignStyleHelper.ConvertFromHex(pageDesign.List.ItemBackgroundColor),
                    IsClippedToBounds = true,
                    Padding = 0,

                    Label =
                    {
                        FontSize = DesignStyleHelper.TextSizePlatform("Medium", typeof(Label)),
                        TextColor = DesignStyleHelper.ConvertFromHex(pageDesign.List.ItemSubtitleTextColor),
                        HorizontalTextAlignment = TextAlignment.Start,
                    }
                };
                subTitle.Label.VerticalOptions = LayoutOptions.CenterAndExpand;
                UiHelper.ApplyFontFamily(subTitle.Label, pageDesign.List.ItemSubtitleFont);

                // Disclosure arrow sized to the full row height and to the 35-wide accessory
                // column.
                var accessoryDisclosure = new ContentView
                {
                    VerticalOptions = LayoutOptions.Start,
                    HorizontalOptions = LayoutOptions.Start,
                    BackgroundColor = Color.Transparent,
                    HeightRequest = rowHeight,
                    WidthRequest = accessoryWidth,
                    Padding = new Thickness(5, 0, 5, 0),
                    Content = new ImageDefault
                    {
                        Source = PlatformHelper.Picture("accessory_view_disclosure"),
                        HorizontalOptions = LayoutOptions.Start,
                        Aspect = Aspect.AspectFit,
                        HeightRequest = rowHeight,
                        WidthRequest = accessoryWidth,
                    }
                };

                // Children.Add takes left, right, top, bottom with right and bottom exclusive:
                // pictogram in column 0 row 0, title in column 1 row 0, subtitle in column 1 row
                // 1.
                cellGrid.Children.Add(statePictogram, 0, 1, 0, 1);
                cellGrid.Children.Add(title, 1, 2, 0, 1);
                cellGrid.Children.Add(subTitle, 1, 2, 1, 2);
                // The arrow spans both rows of column 2 and is left out when IsAccessoryHidden is
                // set; the column keeps its 35 width either way.
                if (!pageDesign.List.IsAccessoryHidden)
                {
                    cellGrid.Children.Add(accessoryDisclosure, 2, 3, 0, 2);
                }

                layout.Children.Add(cellGrid);

                // Outermost view, returned as the cell's View; it carries the list background
                // color and the item padding around the row.
                var mainContainerOnView = new ContentView()
                {
                    HorizontalOptions = LayoutOptions.Fill,
                    VerticalOptions = LayoutOptions.Fill,
                    BackgroundColor = DesignStyleHelper.ConvertFromHex(pageDesign.List.BackgroundColor),
                    Padding = pageDesign.List.ItemPaddingPlatform
                };

                // The stack fills the RelativeLayout through constraints on the parent's width and
                // height.
                view.Children.Add(layout,
                    Constraint.Constant(0f),
                    Constraint.Constant(0f),
                    Constraint.RelativeToParent(p => p.Width),
                    Constraint.RelativeToParent(p => p.Height)
                );

                // With a border the nesting is container, border view, RelativeLayout; without
                // one, the container holds the RelativeLayout directly.
                if (pageDesign.List.ItemHasBorder)
                {
                    var border = new ContentView
                    {
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                        VerticalOptions = LayoutOptions.FillAndExpand,
                        BackgroundColor = DesignStyleHelper.ConvertFromHex(pageDesign.List.ItemBorderColor),
                        Padding = borderWidth,
                        Content = view
                    };

                    mainContainerOnView.Content = border;
                }
                else
                {
                    mainContainerOnView.Content = view;
                }

                // Keeps the RelativeLayout so OnBindingContextChanged colors the row inside the
                // padding and border.
                mainContainer = view;
                return mainContainerOnView;
            }
        }

        private PageBase pageBase;
        private DataContentPageElement contentElement;

        /// <summary>
        /// Static, so the most recently constructed page's styles are the ones every instance uses;
        /// the list style comes from this page's element, the app style from the current data
        /// content's default page.
        /// </summary>
        private static DesignStylePage currentDesignStyleList;
        private static DesignStylePage currentDesignStyleApp;

        private enum ViewSubKind
        {
            SuperiorValidation,
            ProjectManagerValidation
        }

        /// <summary>
        /// Chosen once in the constructor and read by UpdateContent, by the tap handler and for the
        /// request's ProjectId.
        /// </summary>
        private ViewSubKind viewSubKind;
        private ValidationEmployeesResponse response;
        private ListViewDefault listView;
        private List<EmployeeCellElement> list;
        private Grid generalGridLayout;
        private LabelExtendedViewDefault titleLabel;

        private bool firstAppearing = true;
        /// <summary>
        /// Read from ObvaDexManager when the page is created; later writes by the tap handler do
        /// not change this copy.
        /// </summary>
        private int selectedProject = ObvaDexManager.Instance().SelectedProjectId;

        public ValidationEmployeesObvaDex(DataContentPageElement contentElement, bool isModal, PageAnimationType pageAnimation) : base(pageAnimation, contentElement, contentElement.DesignStylePageSafe())
        {
            if (contentElement == null)
            {
                throw new ArgumentNullException(nameof(contentElement));
            }

            this.contentElement = contentElement;
            IsModal = isModal;
            UiHelper.RefreshNavigationAndStatusBar(contentElement);
            pageBase = new PageBase(this, true, contentElement.DesignStylePageSafe());
            currentDesignStyleList = contentElement.DesignStylePageSafe();
            currentDesignStyleApp = LogicState.CurrentDataContent.DesignStyleSafe().PageDefault;

            BackgroundColor = DesignStyleHelper.ConvertFromHex(currentDesignStyleApp.Background.BackgroundColor);
            Title = UiHelper.FormatBarTitle(string.Empty, currentDesignStyleApp);

            // BuildLayout runs before UpdateContent so generalGridLayout and titleLabel exist when
            // the result arrives.
            Content = pageBase.PreparePanel(BuildLayout(), false);

            // A project id of zero or less, including the -1 written by the tap handler in
            // superior mode, selects superior validation; any positive id selects project manager
            // validation.
            if (selectedProject <= 0)
            {
                viewSubKind = ViewSubKind.SuperiorValidation;
            }
            else
            {
                viewSubKind = ViewSubKind.ProjectManagerValidation;
            }

            // The list must exist before UpdateContent, because CallResultOk fills and shows it
            // only when list is not null.
            list = new List<EmployeeCellElement>();

            // Starts the first fetch; viewSubKind is already set at this point, as the request's
            // ProjectId depends on it.
            UpdateContent();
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

            // The employee list is fetched again and rebuilt by CallResultOk.
            UpdateContent();
        }

        private View BuildLayout()
        {
            var styleSheet = currentDesignStyleApp.PaddingPlatform;
            // Title padding: the page padding plus 5 left and right and 10 top and bottom.
            var paddingItem = new Thickness(styleSheet.Left + 5, styleSheet.Top + 10, styleSheet.Right + 5, styleSheet.Bottom + 10);

            // One column and two Auto rows: row 0 for the subtitle label, row 1 for the list view
            // that CreateAndAddListView adds later.
            generalGridLayout = new Grid
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,

                Padding = styleSheet,
                ColumnSpacing = 0,
                RowSpacing = 0,
                BackgroundColor = Color.Transparent,
                IsClippedToBounds = true,

                ColumnDefinitions = new ColumnDefinitionCollection
                {
                    new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) }
                },
                RowDefinitions = new RowDefinitionCollection
                {
                    new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) },
                    new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) }
                }
            };

            // Starts empty; CallResultOk fills it with the response subtitle or collapses its row.
            titleLabel = new LabelExtendedViewDefault(currentDesignStyleApp.List.ItemTitleLineCount, currentDesignStyleApp)
            {
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Fill,
                Padding = paddingItem,
                IsClippedToBounds = true,

                Label =
                {
                    Text = string.Empty,
                    TextColor = DesignStyleHelper.ConvertFromHex(currentDesignStyleApp.Text.TextColor),
                    FontSize = DesignStyleHelper.TextSizePlatform("Medium", typeof(Label)),
                    FontAttributes = FontAttributes.Bold,
                    HorizontalTextAlignment = TextAlignment.Start,
                }
            };
            titleLabel.Label.VerticalOptions = LayoutOptions.CenterAndExpand;

            generalGridLayout.Children.Add(titleLabel, 0, 1, 0, 1);

            // The grid scrolls as a whole; the list view's height is set to cover every row, so
            // the list lays out in full inside this ScrollView.
            var grid = new ScrollView
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.Fill,
                Content = generalGridLayout
            };

            return grid;
        }

        private void CreateAndAddListView()
        {
            // Each successful result builds a new ListView; the previous one is removed from the
            // grid first so only one occupies row 1.
            if (listView != null)
            {
                generalGridLayout.Children.Remove(listView);
                listView = null;
            }

            listView = new ListViewDefault(currentDesignStyleList)
            {
                VerticalOptions = LayoutOptions.Start,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                RowHeight = (int)Math.Round(currentDesignStyleList.List.RowHeightPlatform + currentDesignStyleList.List.ItemPaddingPlatform.Top + currentDesignStyleList.List.ItemPaddingPlatform.Bottom)
            };
            // Height for all rows: with RowHeight 53 and 3 employees, 159 on iOS and 162 on
            // Android, which adds one unit per row.
            listView.HeightRequest = (listView.RowHeight * list.Count()) + (Device.RuntimePlatform == Device.Android ? list.Count() : 0);

            // The static cell inputs are set before ItemTemplate and ItemsSource, because cells
            // are created and bound from them.
            EmployeeListCell.Element = DataContentSearchHelper.GetDataContentPageElementFromTagName(LogicState.CurrentDataContent, "obvadex.validation_employee_list").Element;
            EmployeeListCell.Response = response;

            listView.ItemTemplate = new DataTemplate(typeof(EmployeeListCell));
            listView.ItemTapped += ListViewItemTapped;
            listView.ItemSelected += ListViewItemSelected;

            // ItemsSource is the plain list that CallResultOk filled just before; a List<T> raises
            // no change notifications, so later edits show only through a new list view.
            listView.ItemsSource = list;
            generalGridLayout.Children.Add(listView, 0, 1, 1, 2);
        }

        private async void ListViewItemTapped(object sender, ItemTappedEventArgs args)
        {
            // When DoubleTapChecker.CheckDoubleTap returns false the tap is dropped.
            if (!DoubleTapChecker.CheckDoubleTap()) return;
            EmployeeCellElement employee = args.Item as EmployeeCellElement;

            if (employee != null)
            {
                ObvaDexManager.Instance().SelectedEmployeeId = employee.Id;
                // In superior mode the project is reset to -1, so pages that read
                // SelectedProjectId see no project.
                ObvaDexManager.Instance().SelectedProjectId = (viewSubKind == ViewSubKind.ProjectManagerValidation) ? selectedProject : -1;

                // The day page's static mode mirrors this page's mode and is set before that page
                // is created.
                if (viewSubKind == ViewSubKind.SuperiorValidation)
                {
                    ValidationDaysObvaDex.ViewSubKindInstance = ValidationDaysObvaDex.ViewSubKind.SuperiorValidation;
                }
                else if (viewSubKind == ViewSubKind.ProjectManagerValidation)
                {
                    ValidationDaysObvaDex.ViewSubKindInstance = ValidationDaysObvaDex.ViewSubKind.ProjectManagerValidation;
                }

                // The day list page is built from the element tagged obvadex.validation_day_list
                // and pushed onto the shared navigation stack.
                var newPage = PageManager.CreatePageElement(null, PageType.Normal, DataContentSearchHelper.GetDataContentPageElementFromTagName(LogicState.CurrentDataContent, "obvadex.validation_day_list").Element, null, true, false, PageAnimationType.SlideFromRight);
                await NavigationState.NavigationPage.Navigation.PushAsync(newPage);
            }
        }

        private void ListViewItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            // Clears the selection after every pick, so no row stays selected; navigation is done
            // by the tap handler.
            listView.SelectedItem = null;
        }

        private void UpdateContent()
        {
            // Posted to the main thread because it shows the waiting indicator and enqueues the
            // call on pageBase.
            Device.BeginInvokeOnMainThread(async () =>
            {
                var responseContent = new ValidationEmployeesRequest
                {
                    ValidatorUser = Settings.Account.Email,
                    ProjectId = (viewSubKind == ViewSubKind.ProjectManagerValidation) ? selectedProject : new int?()
                };

                var callerWaiting = new CallerWaiting(CallKind.ObvaDexValidationEmployees, UiHelper.LanguageForApiCall, false, responseContent);

                pageBase.ShowWaiting();
                // This page implements IApiCallerDone, and TaskDone forwards each outcome of the
                // call to pageBase.
                await pageBase.EnqueueCaller(callerWaiting);
            });
        }

        public void TaskDone(CallerWaiting callerWaiting, object result, Exception raisedException)
        {
            pageBase?.TaskDone(callerWaiting, result, raisedException);
        }

        public void CallInvalidResult(CallerWaiting callerWaiting, object result)
        {
            if (callerWaiting == null)
            {
                throw new ArgumentNullException(nameof(callerWaiting));
            }

            // Any invalid result shows the generic network error alert, whatever the result holds.
            Device.BeginInvokeOnMainThread(async () =>
            {
                await NavigationState.NavigationPage.DisplayAlert(GlobalResources.GeneralInformation, GlobalResources.NetworkError, GlobalResources.Ok);
            });
        }

        public void CallResultOk(CallerWaiting callerWaiting, object result)
        {
            if (callerWaiting == null)
            {
                throw new ArgumentNullException(nameof(callerWaiting));
            }

            // Only the employee call is handled; any other call kind only hides the waiting
            // indicator below.
            if (callerWaiting.CallKind == CallKind.ObvaDexValidationEmployees)
            {
                var typedResult = result as ValidationEmployeesResponse;
                // A response with any error or warning is not shown; CheckIfNoWarningAndError has
                // already alerted its messages.
                if (typedResult != null && CheckIfNoWarningAndError(typedResult))
                {
                    // Stored before the UI update so CreateAndAddListView hands it to
                    // EmployeeListCell.Response.
                    response = typedResult;

                    Device.BeginInvokeOnMainThread(() =>
                    {
                        Title = UiHelper.FormatBarTitle(typedResult.Title, currentDesignStyleApp);

                        if (!String.IsNullOrEmpty(typedResult.Subtitle))
                        {
                            titleLabel.Label.Text = typedResult.Subtitle;
                        }
                        else
                        {
                            // With no subtitle, row 0 collapses to zero height.
                            generalGridLayout.RowDefinitions[0].Height = 0;
                        }

                        if (list != null)
                        {
                            // Cleared and refilled so a repeated fetch replaces the employees
                            // instead of adding to them.
                            list.Clear();

                            foreach (var employee in typedResult.Employees)
                            {
                                EmployeeCellElement element = new EmployeeCellElement()
                                {
                                    Id = employee.Id,
                                    Name1 = employee.Name1,
                                    Name2 = employee.Name2,
                                    State = employee.State
                                };

                                list.Add(element);
                            }

                            CreateAndAddListView();

                            // Row 1 is fixed to the list view's computed height, e.g. 159 for
                            // three rows of 53 on iOS.
                            generalGridLayout.RowDefinitions[1].Height = new GridLength(listView.HeightRequest);
                        }
                    });
                }
            }

            // Runs for every outcome of this method, including rejected responses and other call
            // kinds; the UI update is only queued on the main thread and may run after this.
            pageBase?.HideWaiting();
        }

        /// <summary>
        /// Returns true only when both Errors and Warnings are empty; otherwise it alerts all their
        /// messages and returns false.
        /// </summary>
        public bool CheckIfNoWarningAndError(ResponseBase responseBase)
        {
            var errorsOrWarnings = string.Empty;
            foreach (var item in responseBase.Errors)
            {
                // Each message ends with a newline, errors first: errors "A" and "B" and warning
                // "C" give "A\nB\nC\n". An empty message still adds "\n", so it also makes the
                // check fail.
                errorsOrWarnings += $"{item.Message}\n";
            }

            foreach (var item in responseBase.Warnings)
            {
                errorsOrWarnings += $"{item.Message}\n";
            }

            if (errorsOrWarnings != string.Empty)
            {
                // The alert is posted to the main thread; the method returns false without waiting
                // for it to close.
                Device.BeginInvokeOnMainThread(async () =>
                {
                    await NavigationState.NavigationPage.DisplayAlert(GlobalResources.GeneralInformation, errorsOrWarnings, GlobalResources.Ok);
                });

                return false;
            }

            return true;
        }

        /// <summary>
        /// Returns a fixed Uri, whatever callerWaiting holds.
        /// </summary>
        public Uri AlternativeWebpage(CallerWaiting callerWaiting)
        {
            return new Uri("http://www.vendor.example/");
        }
    }
}
