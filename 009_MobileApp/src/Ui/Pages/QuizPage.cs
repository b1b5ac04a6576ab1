/*
 * Shows a quiz start page with intro HTML, an optional button to the next map position, and either
 * a tappable list of questions or GPS detection that opens questions as points are reached. The
 * constructor registers the quiz with the QuizManager singleton. It may then ask whether to use
 * GPS, and may next offer to restart a quiz that already has answers. Only after those steps is
 * the layout built, so PreInitLayout and InitLayout can run later on the main thread. The static
 * styles and rowHeight set by the page are read by the nested ListCell, which builds each question
 * row. A finished quiz gets an end overlay with closing HTML and an optional contest button
 * covering the whole grid.
 */
using Rg.Plugins.Popup.Extensions;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using MobileApp.Common.ApiContainer;
using MobileApp.Common.Enums;
using MobileApp.Helpers;
using MobileApp.Logic;
using MobileApp.Resources;
using MobileApp.Ui.Container;
using MobileApp.Ui.DefaultView;
using MobileApp.Ui.Extension;
using MobileApp.Ui.Helper;
using MobileApp.Ui.Platform;
using MobileApp.Ui.ViewElement;
using Plugin.Vibrate;
using Xamarin.Forms;
using static MobileApp.Ui.UiConstants;
using Syncfusion.SfPicker.XForms;
using UiConstants = MobileApp.Ui.UiConstants;
using MobileApp.Specific.Ui;
using StackLayoutDefault = MobileApp.Ui.DefaultView.StackLayoutDefault;

namespace MobileApp.Ui.Pages
{
	/// <summary>
	/// State is split between instance fields and statics; each new QuizPage overwrites the static
	/// styles and rowHeight, which every ListCell then reads.
	/// </summary>
	public class QuizPage : ContentPageExtended
	{
		#region Variables

		private PageBase pageBase;
		GPSLocalizationManager gpsLocalizationManager;
		/// <summary>
		/// Style of this page's element, used for padding, background and buttons here and in the
		/// end overlay.
		/// </summary>
		static DesignStylePage currentDesignStyle;
		static DesignStylePage currentDesignStyleApp;
		/// <summary>
		/// Style of the QuizManager's parent questions element; ListCell reads it because it has no
		/// reference to the page.
		/// </summary>
		static DesignStylePage currentDesignStyleList;
		bool firstAppearing = true;

		/// <summary>
		/// Both flags start as the element's trigger settings; when both are set, the GPS prompt
		/// can switch to the manual list only.
		/// </summary>
		bool useManualList;
		bool useGps;

		private Grid generalGridLayout;
		private ScrollView generalScrollView;

		private StackLayout fullScreenLayout;

		private ButtonViewDefault nextPointMapButton;
		private ListViewDefault listView;

		private DataContentPageElement contentElement;

		/// <summary>
		/// Height of one list row: platform row height plus the item's top and bottom padding,
		/// rounded. For example 44 + 8 + 8 gives 60.
		/// </summary>
		static int rowHeight;
		/// <summary>
		/// Question id and title pairs for the list; it stays empty unless the manual list is used,
		/// which makes the list grid row zero high.
		/// </summary>
		List<KeyValuePair<int, string>> list;

		#endregion

		#region Constructors

		public QuizPage(DataContentPageElement contentElement, bool isModal, PageAnimationType pageAnimation) : base(pageAnimation, contentElement)
		{
			if (contentElement == null)
			{
				throw new ArgumentNullException(nameof(contentElement));
			}

			this.contentElement = contentElement;
			IsModal = isModal;
			UiHelper.RefreshNavigationAndStatusBar(contentElement);
			// SetQuiz must run before ParentQuestionsElement is read for the list style a few
			// lines below.
			QuizManager.Instance().SetQuiz(contentElement);

			pageBase = new PageBase(this, true, contentElement.DesignStylePageSafe());

			currentDesignStyle = contentElement.DesignStylePageSafe();
			currentDesignStyleApp = LogicState.CurrentDataContent.DesignStyleSafe().PageDefault;
			currentDesignStyleList = QuizManager.Instance().ParentQuestionsElement.DesignStylePageSafe();

			Title = UiHelper.FormatBarTitle(this.contentElement.Title, currentDesignStyle);

			useManualList = this.contentElement.TriggeredManually;
			useGps = this.contentElement.TriggeredByGps;

			// When both triggers are enabled the user chooses. The alert waits for the UI
			// animation delay and runs on the main thread, and the layout is built only after the
			// answer. Answering No falls back to the manual list and turns GPS off.
			if (this.contentElement.TriggeredByGps && this.contentElement.TriggeredManually)
			{
				Task.Delay(UiConstants.DelayForUiAnimation).ContinueWith((task) =>
				{
					Device.BeginInvokeOnMainThread(async () =>
					{
						var result = await NavigationState.NavigationPage.DisplayAlert(GlobalResources.GeneralInformation, GlobalResources.UseGps, GlobalResources.Yes, GlobalResources.No);

						if (!result)
						{
							useManualList = true;
							useGps = false;
						}

						PreInitLayout();
					});
				});
			}
			else
			{
				PreInitLayout();
			}
		}

		/// <summary>
		/// Publishes the GPS choice to the QuizManager. For restartable quizzes that have answers
		/// or are finished, it asks whether to continue or restart before building the layout.
		/// </summary>
		private void PreInitLayout()
		{
			QuizManager.Instance().UsingGPS = useGps;

			if (contentElement.CanRestart && (QuizManager.Instance().HasQuizAlreadyAnswers() || QuizManager.Instance().IsQuizFinished()))
			{
				Device.BeginInvokeOnMainThread(async () =>
				{
					var alertMessage = GlobalResources.QuizStarted;

					if (QuizManager.Instance().IsQuizFinished())
					{
						alertMessage = GlobalResources.QuizEnded;
					}

					alertMessage = alertMessage + " " + GlobalResources.DeleteQuizData;

					var result = await NavigationState.NavigationPage.DisplayAlert(GlobalResources.GeneralInformation, alertMessage, GlobalResources.Continue, GlobalResources.Restart);

					// Continue is the accept button, so false means Restart; the reset happens
					// before InitLayout, so the layout sees the cleared progress.
					if (!result)
						QuizManager.Instance().Reset();

					InitLayout();
				});
			}
			else
			{
				InitLayout();
			}
		}

		/// <summary>
		/// Builds the content, starts GPS detection if it was chosen, adds the map toolbar action,
		/// and calls pageBase.OnAppearing once the panel exists, whichever path led here.
		/// </summary>
		private void InitLayout()
		{
			Content = pageBase.PreparePanel(BuildLayout(), false);

			if (useGps)
			{
				gpsLocalizationManager = new GPSLocalizationManager(true);
				// Registers DetectedPOIReceived as the callback for detected points before
				// Initiate starts detection for this element.
				gpsLocalizationManager.DetectPOI(DetectedPOIReceived);

				Task.Delay(UiConstants.DelayForUiAnimation).ContinueWith((task) =>
				{
					Device.BeginInvokeOnMainThread(async () =>
					{
						// PageDestroyedHook clears the manager, so this check skips Initiate when
						// the page was destroyed during the delay.
						if (gpsLocalizationManager != null)
						{
							await gpsLocalizationManager?.Initiate(contentElement);
						}
					});
				});
			}

			AddToolbarAction();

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

		#region NavigationFromChilds

		/// <summary>
		/// Runs when a child page is popped back to this one. It only ever shows the next point
		/// button here and never hides it. It also shows the end overlay if the quiz finished
		/// meanwhile and tells the GPS manager the page is displayed again.
		/// </summary>
		public override void PageActivatedAfterChildPop()
		{
			base.PageActivatedAfterChildPop();

			if (QuizManager.Instance().GetNextMapPositionId() != -1)
			{
				ShowNextPointMapButton(true);
			}

			if (QuizManager.Instance().IsQuizFinished())
			{
				ShowEndLayout();
			}

			if (gpsLocalizationManager != null)
			{
				gpsLocalizationManager?.GPSPageDisplayed();
			}
		}

		#endregion NavigationFromChilds

		/// <summary>
		/// Stops GPS detection and drops the manager so that delayed callbacks skip it.
		/// </summary>
		protected override void PageDestroyedHook()
		{
			base.PageDestroyedHook();

			if (gpsLocalizationManager != null)
			{
				gpsLocalizationManager?.Clean();
				gpsLocalizationManager = null;
			}
		}

		#endregion Constructors

		#region Methods

		#region ToolbarItem

		/// <summary>
		/// Rebuilds the map toolbar item whenever the base page asks for its toolbar items.
		/// </summary>
		protected override void AddNecessaryToolBarItemCustomHook(Page page, DataContentPageElement dataContentPageElement)
		{
			AddToolbarAction();
		}

		private void AddToolbarAction()
		{
			var navigationPage = NavigationState.NavigationPage;

			// The base constructor asks for the toolbar before this page has its element; InitLayout adds it then.
			if (navigationPage == null || contentElement == null)
			{
				return;
			}

			// The icon name is chosen per platform, with the bar background colour passed along.
			// Tapping forces the user location to show and pushes a normal page built from the
			// element's child at index 4, under this page's title.
			var toolbarItem = new ToolbarItem(GlobalResources.OpenMapAction, PlatformHelper.PictureName("mapicon", "mapicon", "mapicon_wp", DesignStyleHelper.ConvertFromHex(contentElement.DesignStylePageSafe().Bar.BackgroundColor)), async () =>
			{
				contentElement.MapShowUserLocationForce = true;

				var pageAssociated =
					PageManager.CreatePageElement(null, PageType.Normal, contentElement.Childs[4], null, true, false);
				pageAssociated.Title = Title;
				await NavigationState.NavigationPage.PushAsync(pageAssociated);
			}, ToolbarItemOrder.Primary, 0);

			// Removing any item with the same text first keeps repeated calls from stacking
			// duplicate map buttons.
			MenuSelection.RemoveToolBarItem(navigationPage, toolbarItem.Text);
			navigationPage.ToolbarItems.Add(toolbarItem);
		}

		#endregion

		#region Layout

		/// <summary>
		/// Builds a three-row grid inside a scroll view: row 0 holds the next point button, row 1
		/// the intro HTML and row 2 the question list. The end overlay spans all three rows and
		/// stays hidden until ShowEndLayout.
		/// </summary>
		private View BuildLayout()
		{
			rowHeight = (int)Math.Round(currentDesignStyleList.List.RowHeightPlatform + currentDesignStyleList.List.ItemPaddingPlatform.Top + currentDesignStyleList.List.ItemPaddingPlatform.Bottom);
			var padding = currentDesignStyle.PaddingPlatform;
			var buttonTextColor = DesignStyleHelper.ConvertFromHex(currentDesignStyle.Button.TextColor);
			var buttonBackgroundColor = DesignStyleHelper.ConvertFromHex(currentDesignStyle.Button.BackgroundColor);
			var backgroundHtml = DesignStyleHelper.ConvertFromHex(currentDesignStyle.Background.BackgroundColor);

			list = new List<KeyValuePair<int, string>>();

			if (useManualList)
			{
				// Only manual mode fills the list, with one entry for every child of the parent
				// questions element.
				foreach (var child in QuizManager.Instance().ParentQuestionsElement.Childs)
				{
					list.Add(new KeyValuePair<int, string>(child.Id, child.Title));
				}
			}

			// Row 2 is sized to hold every row without scrolling inside the list; for example, 8
			// questions at 60 each give 480.
			generalGridLayout = new Grid()
			{
				VerticalOptions = LayoutOptions.FillAndExpand,
				HorizontalOptions = LayoutOptions.FillAndExpand,
				Padding = 0,
				ColumnSpacing = 0,
				RowSpacing = 0,

				BackgroundColor = Color.Transparent,
				IsClippedToBounds = true,

				ColumnDefinitions = new ColumnDefinitionCollection
				{
					new ColumnDefinition {Width = new GridLength(1, GridUnitType.Star)},
				},

				RowDefinitions = new RowDefinitionCollection()
				{
					new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) },
					new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) },
					new RowDefinition { Height = new GridLength(rowHeight * list.Count, GridUnitType.Absolute) }
				}
			};

			nextPointMapButton = new ButtonViewDefault(currentDesignStyle)
			{
				VerticalOptions = LayoutOptions.End,
				HorizontalOptions = LayoutOptions.FillAndExpand,
				Padding = new Thickness(padding.Left, padding.Top, padding.Right, padding.Bottom),
				Button =
				{
					Text = GlobalResources.NextPoint,
					FontSize = DesignStyleHelper.TextSizePlatform(currentDesignStyle.Button.TextSize, typeof(Button)),
					TextColor = buttonTextColor,
					BackgroundColor = buttonBackgroundColor
				}
			};

			// Opens the next map position if the QuizManager reports one. Otherwise it falls back
			// to the child at index 4, the same block the toolbar action opens.
			nextPointMapButton.Button.Clicked += (s, e) =>
			{
				UiHelper.BeginInvokeOnMainThreadSafe(async () =>
				{
					var datablock = contentElement.Childs[4];

					var nextId = QuizManager.Instance().GetNextMapPositionId();

					if (nextId != -1)
					{
						datablock = DataContentSearchHelper
							.GetDataContentPageElementFromId(LogicState.CurrentDataContent, nextId).Element;
					}

					var pageAssociated =
						PageManager.CreatePageElement(null, PageType.Normal, datablock, null, true, false, PageAnimationType.SlideFromRight);

					if (pageAssociated != null)
					{
						pageAssociated.Title = UiHelper.FormatBarTitle(datablock.Title, datablock.DesignStylePageSafe());
						await NavigationState.NavigationPage.Navigation.PushAsync(pageAssociated);
					}
				});
			};

			generalGridLayout.Children.Add(nextPointMapButton, 0, 0);
			// A next position id of -1 means there is none, so row 0 is collapsed.
			ShowNextPointMapButton(QuizManager.Instance().GetNextMapPositionId() != -1);

			fullScreenLayout = new StackLayout
			{
				BackgroundColor = backgroundHtml,
				Padding = currentDesignStyle.PaddingPlatform,
				HorizontalOptions = LayoutOptions.FillAndExpand,
				VerticalOptions = LayoutOptions.FillAndExpand
			};

			// Hidden until the quiz is finished; when shown it lies over rows 0 to 2.
			fullScreenLayout.IsVisible = false;

			var htmlLayout = new StackLayout
			{
				BackgroundColor = backgroundHtml,
				Padding = currentDesignStyle.PaddingPlatform,
				HorizontalOptions = LayoutOptions.FillAndExpand,
				VerticalOptions = LayoutOptions.FillAndExpand
			};

			// The intro HTML is the first child's content, wrapped in a new element that carries
			// only Content.
			WebElement htmlElement = new WebElement(null, ElementType.Html, new DataContentPageElement() { Content = contentElement.Childs[0].Content });
			htmlLayout.Children.Add(htmlElement);

			generalGridLayout.Children.Add(htmlLayout, 0, 1);

			generalScrollView = new ScrollView
			{
				HorizontalOptions = LayoutOptions.FillAndExpand,
				VerticalOptions = LayoutOptions.Fill,
				Content = generalGridLayout
			};

			// In manual mode the list is added 1.5 seconds later on the main thread. The overlay
			// is added after it so that it renders above the list. Without the list, the overlay
			// is added at once and shown immediately for a finished quiz.
			if (useManualList && !QuizManager.Instance().IsQuizFinished())
			{
				Task.Delay(1500).ContinueWith((task) =>
				{
					Device.BeginInvokeOnMainThread(() =>
					{
						listView = new ListViewDefault(currentDesignStyleList)
						{
							VerticalOptions = LayoutOptions.FillAndExpand,
							HorizontalOptions = LayoutOptions.FillAndExpand,
							HeightRequest = currentDesignStyleList.List.RowHeightPlatform,
							RowHeight = rowHeight,
							ItemTemplate = new DataTemplate(typeof(ListCell)),
							ItemsSource = list
						};

						listView.ItemTapped += ListViewItemTapped;
						listView.ItemSelected += ListViewItemSelected;

						generalGridLayout.Children.Add(listView, 0, 2);
						generalGridLayout.Children.Add(fullScreenLayout, 0, 1, 0, 3);
						if (QuizManager.Instance().IsQuizFinished())
						{
							ShowEndLayout();
						}
					});
				});
			}
			else
			{
				generalGridLayout.Children.Add(fullScreenLayout, 0, 1, 0, 3);

				if (QuizManager.Instance().IsQuizFinished())
				{
					ShowEndLayout();
				}
			}

			return generalScrollView;
		}

		/// <summary>
		/// Scrolls to the top and empties the overlay so repeated calls don't stack content. It
		/// then adds an optional contest button and the closing HTML from the end section at child
		/// index 5, and makes the overlay visible.
		/// </summary>
		private void ShowEndLayout()
		{
			generalScrollView.ScrollToAsync(0, 0, true);

			while (fullScreenLayout.Children.Count > 0)
			{
				fullScreenLayout.Children.RemoveAt(0);
			}

			// The button appears only when the second entry of the end section has a non-null
			// Email. Its text falls back to a resource string when the section subtitle is empty.
			if (contentElement.Childs[5].Childs[1].Email != null)
			{
				var title = string.IsNullOrEmpty(contentElement.Childs[5].Subtitle) ? GlobalResources.ContestParticipation : contentElement.Childs[5].Subtitle;

				var buttonView = new ButtonViewDefault(currentDesignStyle)
				{
					VerticalOptions = LayoutOptions.Start,
					HorizontalOptions = LayoutOptions.FillAndExpand,
					Padding = new Thickness(currentDesignStyle.PaddingPlatform.Left, currentDesignStyle.PaddingPlatform.Top, currentDesignStyle.PaddingPlatform.Right, currentDesignStyle.PaddingPlatform.Bottom),
					Button =
					{
						Text = title,
						FontSize = DesignStyleHelper.TextSizePlatform(currentDesignStyle.Button.TextSize, typeof(Button)),
						TextColor = DesignStyleHelper.ConvertFromHex(currentDesignStyle.Button.TextColor),
						BackgroundColor = DesignStyleHelper.ConvertFromHex(currentDesignStyle.Button.BackgroundColor)
					}
				};

				buttonView.Button.Clicked += (s, e) =>
				{
				     UiHelper.BeginInvokeOnMainThreadSafe(async () =>
				     {
				         // The target is looked up again by id in the current data content instead
				         // of using the child element directly.
				         var datablock = DataContentSearchHelper.GetDataContentPageElementFromId(LogicState.CurrentDataContent, contentElement.Childs[5].Childs[1].Id).Element;

				         var pageAssociated = PageManager.CreatePageElement(null, PageType.Normal, datablock, null, true, false, PageAnimationType.SlideFromRight);

				         if (pageAssociated != null)
				         {
				             pageAssociated.Title = title;
				             await NavigationState.NavigationPage.Navigation.PushAsync(pageAssociated);
				         }
					 });
				};

				fullScreenLayout.Children.Add(buttonView);
			}

			WebElement htmlElement = new WebElement(null, ElementType.Html, new DataContentPageElement() { Content = contentElement.Childs[5].Childs[0].Content });
			fullScreenLayout.Children.Add(htmlElement);
			fullScreenLayout.IsVisible = true;
		}

		/// <summary>
		/// Hiding collapses row 0 to height 0 so no gap stays above the intro. Showing scrolls to
		/// the top so the button is in view.
		/// </summary>
		private void ShowNextPointMapButton(bool show)
		{
			if (show)
			{
				// generalScrollView is still null on the first call from BuildLayout, hence the
				// null-conditional.
				generalScrollView?.ScrollToAsync(0, 0, true);
				nextPointMapButton.Button.IsVisible = true;
				generalGridLayout.RowDefinitions[0].Height = new GridLength(1, GridUnitType.Auto);
			}
			else
			{
				nextPointMapButton.Button.IsVisible = false;
				generalGridLayout.RowDefinitions[0].Height = 0;
			}
		}
		#endregion Layout

		/// <summary>
		/// Ignores points with id -1 and any detection made after the quiz is finished.
		/// </summary>
		public void DetectedPOIReceived(object sender, DetectedPOIArgs e)
		{
			if (e.Poi.ID != -1 && !QuizManager.Instance().IsQuizFinished())
			{
				OpenQuestion(e.Poi.ID);
			}
		}

		#region OpenQuestion

		/// <summary>
		/// Looks up the question by id and refuses to open it if any of its answers (children of
		/// child index 1) is recorded as correct. It also refuses if an answer is recorded as wrong
		/// while changing answers is not allowed. Otherwise it can vibrate and play a sound for
		/// GPS, returns to this page and pushes a question page.
		/// </summary>
		private void OpenQuestion(int id)
		{
			UiHelper.BeginInvokeOnMainThreadSafe(async () =>
			{
				var pageElement = DataContentSearchHelper
					.GetDataContentPageElementFromId(LogicState.CurrentDataContent, id).Element;

				if (pageElement != null)
				{
					for (int i = 0; i < pageElement.Childs[1].Childs.Length; i++)
					{
						if (QuizManager.Instance().IsCorrectAnswersFounded(pageElement.Childs[1].Childs[i].Id))
						{
							return;
						}

						if (QuizManager.Instance().IsWrongAnswersFounded(pageElement.Childs[1].Childs[i].Id) && !QuizManager.Instance().QuizElement.ChangeAnswerAllowed)
						{
							return;
						}
					}

					if (gpsLocalizationManager != null)
					{
						if (gpsLocalizationManager.Vibrate)
						{
							CrossVibrate.Current.Vibration(TimeSpan.FromSeconds(1));
						}

						gpsLocalizationManager.GPSPageOpenningPOI();
						// The question's OpenTriggerAgain setting is passed on as the POI reset
						// interval.
						gpsLocalizationManager.ResetCurrentPOIInterval = pageElement.OpenTriggerAgain;

						if (gpsLocalizationManager.PlaySound)
						{
							// The sound comes from the quiz element's child at index 6.
							await AudioElement.PlaySound(contentElement.Childs[6]);
						}
					}

					// Revert to quizpage
					while (Navigation.NavigationStack.Count > 0 && Navigation.NavigationStack.Last().GetType() != typeof(QuizPage))
					{
						// Pops without animation until the top page is a QuizPage, so a question
						// opened from a deeper page replaces that page instead of stacking on it.
						await NavigationState.NavigationPage.Navigation.PopAsync(false);
					}

					var page = new QuizQuestionPage(pageElement, false, PageAnimationType.Default);

					await NavigationState.NavigationPage.Navigation.PushAsync(page);
				}
			});
		}

		#endregion

		private void ListViewItemTapped(object sender, ItemTappedEventArgs args)
		{
			// Items are the KeyValuePair entries of list, and the key is the question id.
			var list = (KeyValuePair<int, string>)args.Item;
			OpenQuestion(list.Key);
		}

		private void ListViewItemSelected(object sender, SelectedItemChangedEventArgs e)
		{
			// Clearing the selection at once keeps the row from staying highlighted, so tapping
			// the same row again still raises ItemTapped.
			listView.SelectedItem = null; // Disable Selection !!
		}
		#endregion

		#region ListCell
		/// <summary>
		/// Row template for the question list: a title label beside a disclosure image, optionally
		/// framed in a border colour. It reads the static currentDesignStyleList and rowHeight, so
		/// those must be set before any cell is created.
		/// </summary>
		class ListCell : ViewCell
		{
			#region Constructors
			private int ImageWidthRequest = 35;
			LabelExtendedViewDefault title;

			public ListCell()
			{
				View = BuildCellView();
			}
			#endregion

			#region Methods

			protected override void OnBindingContextChanged()
			{
				// BindingContext is one of the list's KeyValuePair items, and only its title is
				// shown.
				var item = (KeyValuePair<int, string>)BindingContext;
				title.Label.Text = item.Value;

				base.OnBindingContextChanged();
			}

			private View BuildCellView()
			{
				var currenDesignStyle = currentDesignStyleList;

				// The border is 2 units when the style enables item borders, drawn by padding a
				// border-coloured view around the row.
				int imagePadding = currenDesignStyle.List.ItemHasBorder ? 2 : 0;
				int imageWidthRequest = ImageWidthRequest;
				int layoutImageWidth = imageWidthRequest;

				var relativeLayout = new RelativeLayout
				{
					IsClippedToBounds = true,
					BackgroundColor = DesignStyleHelper.ConvertFromHex(currenDesignStyle.List.BackgroundColor)
				};

				var relativeLayoutIntern = new StackLayoutDefault
				{
					Orientation = StackOrientation.Horizontal,
					HorizontalOptions = LayoutOptions.FillAndExpand,
					VerticalOptions = LayoutOptions.FillAndExpand
				};

				title = new LabelExtendedViewDefault(currenDesignStyle.List.ItemTitleLineCount, currenDesignStyle)
				{
					HorizontalOptions = LayoutOptions.Fill,
					VerticalOptions = LayoutOptions.Fill,
					BackgroundColor = DesignStyleHelper.ConvertFromHex(currenDesignStyle.List.ItemBackgroundColor),
					IsClippedToBounds = true,
					Label =
					{
						FontSize = SpecificUiConstants.ListItemTitleTextSize,
						TextColor = DesignStyleHelper.ConvertFromHex(currenDesignStyle.List.ItemTitleTextColor),
						HorizontalTextAlignment = TextAlignment.Start,
						VerticalOptions = LayoutOptions.CenterAndExpand
					}
				};

				var generalGridLayout = new Grid()
				{
					VerticalOptions = LayoutOptions.FillAndExpand,
					HorizontalOptions = LayoutOptions.FillAndExpand,
					Padding = 0,
					ColumnSpacing = 0,
					RowSpacing = 0,

					BackgroundColor = Color.Transparent,
					IsClippedToBounds = true
				};

				var imageViewRightAccessoryType = new ContentView
				{
					VerticalOptions = LayoutOptions.Start,
					HorizontalOptions = LayoutOptions.Start,
					BackgroundColor = Color.Transparent,
					HeightRequest = rowHeight,
					WidthRequest = layoutImageWidth,
					Padding = new Thickness(5, 0, 5, 0),
					Content = new ImageDefault
					{
						Source = PlatformHelper.Picture("accessory_view_disclosure"),
						HorizontalOptions = LayoutOptions.Start,
						Aspect = Aspect.AspectFit,
						HeightRequest = rowHeight,
						WidthRequest = layoutImageWidth
					}
				};

				generalGridLayout.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
				generalGridLayout.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
				// Column 1 is fixed at the image width of 35, and the title takes the remaining
				// width.
				generalGridLayout.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(layoutImageWidth, GridUnitType.Absolute) });

				generalGridLayout.Children.Add(title, 0, 1, 0, 1);
				generalGridLayout.Children.Add(imageViewRightAccessoryType, 1, 2, 0, 1);

				relativeLayoutIntern.Children.Add(generalGridLayout);

				var parentLayout = new ContentView
				{
					HorizontalOptions = LayoutOptions.Fill,
					VerticalOptions = LayoutOptions.Fill,
					BackgroundColor = DesignStyleHelper.ConvertFromHex(currenDesignStyle.List.BackgroundColor),
					Padding = new Thickness(0, 0, 0, 0)
				};

				// The inner stack fills the relative layout exactly through parent-relative width
				// and height constraints.
				relativeLayout.Children.Add(relativeLayoutIntern,
					Constraint.Constant(0),
					Constraint.Constant(0),
					Constraint.RelativeToParent(p => p.Width),
					Constraint.RelativeToParent(p => p.Height));

				if (currenDesignStyle.List.ItemHasBorder)
				{
					var parentLayoutWithMarge = new ContentView
					{
						HorizontalOptions = LayoutOptions.FillAndExpand,
						VerticalOptions = LayoutOptions.FillAndExpand,
						BackgroundColor = DesignStyleHelper.ConvertFromHex(currenDesignStyle.List.ItemBorderColor),
						Padding = new Thickness(imagePadding),
						Content = relativeLayout
					};

					parentLayout.Content = parentLayoutWithMarge;
				}
				else
				{
					parentLayout.Content = relativeLayout;
				}

				return parentLayout;
			}
			#endregion Methods
		}
		#endregion ListCell
	}
}
