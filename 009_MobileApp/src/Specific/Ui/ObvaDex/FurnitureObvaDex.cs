/*
 * Shows the furniture recorded for one project as a searchable, sortable list, and sends add,
 * remove and quantity changes to the server. The constructor builds the page and then queues a
 * delayed load call. CallResultOk stores the response and calls RefreshSearchList, which runs
 * GetSearchList to filter by owner and search text, sort, and rebind the ListView. Each ListCell
 * has no reference to the page, so it posts change requests over MessagingCenter. The page's
 * subscriber adds the project id and queues the request through pageBase, and the changed list
 * comes back through CallResultOk. Several static fields carry state between page instances and
 * into the cells, so they must be set before the cells are built.
 */
using WelvaVan.DataObjects.Business;
using WelvaVan.DataObjects.Business.Containers;
using Diacritics.Extensions;
using MobileApp.Common.ApiContainer;
using MobileApp.Helpers;
using MobileApp.Logic;
using MobileApp.Logic.Service;
using MobileApp.Resources;
using MobileApp.Specific.Logic.ObvaDex;
using MobileApp.Specific.Resources;
using MobileApp.Specific.Ui.ObvaDex.Cell;
using MobileApp.Ui;
using MobileApp.Ui.Container;
using MobileApp.Ui.Controls;
using MobileApp.Ui.DefaultView;
using MobileApp.Ui.Extension;
using MobileApp.Ui.Helper;
using MobileApp.Ui.Navigation;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using static MobileApp.Specific.Logic.ObvaDex.ObvaDexManager;
using MobileApp.Common.Enums;
using WelvaVan.DataObjects;

namespace MobileApp.Specific.Ui.ObvaDex
{
	/// <summary>
	/// Implements IApiCallerDone so that pageBase can report the outcome of each queued call back
	/// through TaskDone, CallInvalidResult and CallResultOk.
	/// </summary>
	public class FurnitureObvaDex : ContentPageExtended, IApiCallerDone
	{
		/// <summary>
		/// Static handoff value: a caller sets it before constructing the page. The field
		/// initializer on the next line copies it into the instance before the constructor body
		/// resets the static to default(DateTime). The add button later forwards the copied value
		/// to FurnitureCreationObvaDex.
		/// </summary>
		public static DateTime CurrentDefaultDate { get; set; }
		private DateTime currentDefaultDate = CurrentDefaultDate;

		/// <summary>
		/// Static, so the "see everybody" switch keeps its position between page instances.
		/// BuildLayout seeds the switch from it and EverybodySwitch_Toggled writes it back.
		/// </summary>
		private static bool everybodySwitchToggled = false;

		/// <summary>
		/// Sort orders for the list. The date icon toggles between the two date values, and the
		/// furniture icon toggles between the two furniture values.
		/// </summary>
		private enum SortCriteria
		{
			DateDesc,
			DateAsc,
			FurnitureAsc,
			FurnitureDesc
		}
		/// <summary>
		/// Static, so the chosen order survives closing and reopening the page. It starts as newest
		/// date first.
		/// </summary>
		private static SortCriteria currentSortCriteria = SortCriteria.DateDesc;

		/// <summary>
		/// Cleared on the first OnAppearing; nothing else in this class reads it.
		/// </summary>
		private bool firstAppearing = true;
		private PageBase pageBase = null;
		private readonly DataContentPageElement contentElement = null;
		/// <summary>
		/// Static because ListCell instances are created by the ListView's DataTemplate and cannot
		/// reach the page. The constructor must set currentDesignStyleList before BuildLayout
		/// installs the template, or BuildCellView would read a null style.
		/// </summary>
		private static DesignStylePage currentDesignStyleList = null;
		private static DesignStylePage currentDesignStyleApp = null;

		/// <summary>
		/// Both values are read from the ObvaDexManager singleton once, at construction. Later
		/// changes to the manager do not reach this page instance.
		/// </summary>
		private int selectedProject = ObvaDexManager.Instance().SelectedProjectIdInFurniture;
		private double layoutFullHeight = ObvaDexManager.Instance().LayoutFullHeight;


		// UI
		private Grid generalGridLayout = null;
		private EntryViewDefault searchEntry = null;
		private Switch everybodySwitch = null;
		private Image sortDateImage = null;
		private Image sortFurnitureImage = null;
		private Image addFurnitureImage = null;
		/// <summary>
		/// Icon sources loaded once in BuildLayout and shared by both sort icons through
		/// RefreshSortState.
		/// </summary>
		private ImageSource sortAscending = null;
		private ImageSource sortDescending = null;
		private LabelViewDefault sortDateLabel = null;
		private LabelViewDefault sortFurnitureLabel = null;
		private LabelViewDefault noItemInListLabel = null;
		private StackLayout listViewContainer = null;
		private ListViewDefault listView = null;
		/// <summary>
		/// Rows currently shown by listView. GetSearchList replaces this reference whenever it
		/// sorts, so it has to rebind ItemsSource afterwards.
		/// </summary>
		private List<FurnitureContainerNotify> searchList = null;

		// app data
		private FurnitureForProjectResponse furnitureForProjectResponse = null;
		/// <summary>
		/// Captions placed before FreeInfo1 and FreeInfo2 in the title popup. They are set from
		/// each load response and kept static so the ListCell tap handler can read them.
		/// </summary>
		private static string infoLabel1 = string.Empty;
		private static string infoLabel2 = string.Empty;

		/// <summary>
		/// Row template. Each tap handler reads BindingContext when the tap happens instead of
		/// capturing an item at build time, so a reused cell acts on the item it currently shows.
		/// </summary>
		private class ListCell : ViewCell
		{
			private LabelExtendedViewDefault title = null;
			private NumericEntry numericEntry = null;

			public ListCell()
			{
				View = BuildCellView();
			}

			private View BuildCellView()
			{
				DesignStylePage designStyleApp = currentDesignStyleList;
				// Used as the padding of the border-coloured wrapper further down, so a bordered
				// item gets a 2-unit frame and an unbordered one gets none.
				int borderSize = currentDesignStyleList.List.ItemHasBorder ? 2 : 0;
				double rowHeight = currentDesignStyleList.List.RowHeightPlatform;


				title = new LabelExtendedViewDefault(designStyleApp.List.ItemTitleLineCount, designStyleApp)
				{
					HorizontalOptions = LayoutOptions.Fill,
					VerticalOptions = LayoutOptions.Fill,
					BackgroundColor = Color.White,
					IsClippedToBounds = true,
					Padding = designStyleApp.List.ItemPaddingPlatform,
					Label =
					{
						FontSize = 15,
						TextColor = DesignStyleHelper.ConvertFromHex(designStyleApp.List.ItemTitleTextColor),
						HorizontalTextAlignment = TextAlignment.Start,
						VerticalOptions = LayoutOptions.CenterAndExpand,
					}
				};
				title.Label.SetBinding(Label.TextProperty, "FurnitureName");

				TapGestureRecognizer lblTitleTap = new TapGestureRecognizer();
				title.Label.GestureRecognizers.Add(lblTitleTap);

				// Tapping the name opens a popup with the description and the two free-info
				// values.
				lblTitleTap.Tapped += (s, e) =>
				{
					// When the checker returns false the tap is dropped, which keeps repeated taps
					// from stacking several alerts.
					if (!DoubleTapChecker.CheckDoubleTap())
					{
						return;
					}

					Device.BeginInvokeOnMainThread(async () =>
					{
						FurnitureContainerNotify item = (FurnitureContainerNotify)BindingContext;
						if (item != null)
						{
							// The popup opens only when at least one of the three texts is
							// non-empty; otherwise the tap does nothing.
							if (!string.IsNullOrEmpty(item.FurnitureDescription) ||
							    !string.IsNullOrEmpty(item.FreeInfo1) ||
							    !string.IsNullOrEmpty(item.FreeInfo2))
							{
								// Example: description "Oak", FreeInfo1 "Red" with infoLabel1
								// "Color", and FreeInfo2 empty produce "Oak\r\n\r\nColor:
								// Red\r\n". The caption and ": " are left out when a label is
								// empty.
								StringBuilder message = new StringBuilder();
								if (!string.IsNullOrEmpty(item.FurnitureDescription))
								{
									message.Append(item.FurnitureDescription).Append("\r\n\r\n");
								}
								if (!string.IsNullOrEmpty(item.FreeInfo1))
								{
									if (!string.IsNullOrEmpty(infoLabel1))
									{
										message.Append(infoLabel1).Append(": ");
									}
									message.Append(item.FreeInfo1).Append("\r\n");
								}
								if (!string.IsNullOrEmpty(item.FreeInfo2))
								{
									if (!string.IsNullOrEmpty(infoLabel2))
									{
										message.Append(infoLabel2).Append(": ");
									}
									message.Append(item.FreeInfo2).Append("\r\n");
								}

								await NavigationState.NavigationPage.DisplayAlert(item.FurnitureName, message.ToString(), GlobalResources.Ok);
							}
						}
					});
				};

				LabelExtendedViewDefault date = new LabelExtendedViewDefault(1, designStyleApp)
				{
					HorizontalOptions = LayoutOptions.Fill,
					VerticalOptions = LayoutOptions.Fill,
					BackgroundColor = DesignStyleHelper.ConvertFromHex(designStyleApp.List.ItemBackgroundColor),
					IsClippedToBounds = true,
					Padding = designStyleApp.List.ItemPaddingPlatform,
					Label =
					{
						FontSize = 12,
						TextColor = DesignStyleHelper.ConvertFromHex(designStyleApp.List.ItemSubtitleTextColor),
						HorizontalTextAlignment = TextAlignment.Start,
						VerticalOptions = LayoutOptions.CenterAndExpand
					}
				};
				date.Label.SetBinding(Label.TextProperty, "FurnitureDateText");

				LabelExtendedViewDefault user = new LabelExtendedViewDefault(1, designStyleApp)
				{
					HorizontalOptions = LayoutOptions.Fill,
					VerticalOptions = LayoutOptions.Fill,
					BackgroundColor = DesignStyleHelper.ConvertFromHex(designStyleApp.List.ItemBackgroundColor),
					IsClippedToBounds = true,
					Padding = designStyleApp.List.ItemPaddingPlatform,
					Label =
					{
						FontSize = 12,
						TextColor = DesignStyleHelper.ConvertFromHex(designStyleApp.List.ItemSubtitleTextColor),
						HorizontalTextAlignment = TextAlignment.Start,
						VerticalOptions = LayoutOptions.CenterAndExpand
					}
				};
				user.Label.SetBinding(Label.TextProperty, "UserCreated");


				// Four columns: 35-unit icon columns at each edge, with the middle split 6:4. Row
				// 0 holds user and date, row 1 holds the name and the quantity editor, and each
				// side icon spans both rows.
				Grid cellLayout = new Grid
				{
					VerticalOptions = LayoutOptions.FillAndExpand,
					HorizontalOptions = LayoutOptions.FillAndExpand,
					Padding = 0,
					ColumnSpacing = 0,
					RowSpacing = 0,
					BackgroundColor = DesignStyleHelper.ConvertFromHex(designStyleApp.List.BackgroundColor),
					IsClippedToBounds = true,
					ColumnDefinitions =
					{
						new ColumnDefinition() { Width = new GridLength(35, GridUnitType.Absolute) },
						new ColumnDefinition() { Width = new GridLength(6, GridUnitType.Star) },
						new ColumnDefinition() { Width = new GridLength(4, GridUnitType.Star) },
						new ColumnDefinition() { Width = new GridLength(35, GridUnitType.Absolute) },
					},
					RowDefinitions =
					{
						new RowDefinition() { Height = new GridLength(3, GridUnitType.Star) },
						new RowDefinition() { Height = new GridLength(7, GridUnitType.Star) },
						new RowDefinition() { Height = new GridLength(7, GridUnitType.Auto) }
					},
				};

				// Icon that sends a removal request. It is hidden when the bound CanEditOrDelete
				// is false.
				Image removeFurnitureImage = new Image
				{
					HeightRequest = 30,
					WidthRequest = 30,
					Margin = 5,
					VerticalOptions = LayoutOptions.Center,
					HorizontalOptions = LayoutOptions.Center,
					Aspect = Aspect.AspectFit,
					Source = GetImageSourceFromPicturePageIndex(1)
				};
				removeFurnitureImage.SetBinding(VisualElement.IsVisibleProperty, "CanEditOrDelete");

				TapGestureRecognizer rFTap = new TapGestureRecognizer();
				removeFurnitureImage.GestureRecognizers.Add(rFTap);

				rFTap.Tapped += (s, e) =>
				{
					if (!DoubleTapChecker.CheckDoubleTap())
					{
						return;
					}

					Device.BeginInvokeOnMainThread(async () =>
					{
						FurnitureContainerNotify currentItem = (FurnitureContainerNotify)this.BindingContext;
						if (currentItem != null)
						{
							// Nothing is sent unless the user confirms with Yes.
							if (await NavigationState.NavigationPage.DisplayAlert(GlobalResources.ActionConfirm, SpecificResourcesAccessor.GetString("RemoveFurnitureConfirm"),
							   GlobalResources.Yes, GlobalResources.No))
							{
								// ProjectId is not set here. The page's "EnqueueApiCall"
								// subscriber fills in selectedProject before queuing the request.
								FurnitureForProjectChangeRequest furnitureForProject = new FurnitureForProjectChangeRequest()
								{
									EmployeeUser = Settings.Account.Email,
									FurnitureId = currentItem.FurnitureId,
									Action = 3
								};

								CallerWaiting callerWaiting = new CallerWaiting(CallKind.ObvaDexChangeFurnitureForProject, UiHelper.LanguageForApiCall, false,
									new object[] { furnitureForProject });
								// The page's subscriber receives this message and queues the call
								// through pageBase. The reply then arrives in CallResultOk under
								// CallKind.ObvaDexChangeFurnitureForProject.
								MessagingCenter.Send<InternalEvent>(new InternalEvent { Parameter = callerWaiting }, "EnqueueApiCall");
							}
						}
					});
				};

				Image removeNumerixImage = new Image
				{
					HeightRequest = 30,
					WidthRequest = 30,
					Margin = 5,
					VerticalOptions = LayoutOptions.Center,
					HorizontalOptions = LayoutOptions.Center,
					Aspect = Aspect.AspectFit,
					Source = GetImageSourceFromPicturePageIndex(19)
				};
				removeNumerixImage.SetBinding(VisualElement.IsVisibleProperty, "CanEditOrDelete");

				TapGestureRecognizer rNTap = new TapGestureRecognizer();
				removeNumerixImage.GestureRecognizers.Add(rNTap);

				// Sends the quantity typed in this cell's entry straight away, with no
				// confirmation, as a request with Action 2.
				rNTap.Tapped += (s, e) =>
				{
					if (!DoubleTapChecker.CheckDoubleTap())
					{
						return;
					}

					Device.BeginInvokeOnMainThread(() =>
					{
						FurnitureContainerNotify clickedItem = (FurnitureContainerNotify)BindingContext;
						if (clickedItem != null)
						{
							FurnitureForProjectChangeRequest furnitureForProject = new FurnitureForProjectChangeRequest()
							{
								EmployeeUser = Settings.Account.Email,
								FurnitureId = clickedItem.FurnitureId,
								Quantity = LogicHelper.SafeQuantityDecimalNullable(numericEntry.Text),
								Action = 2
							};

							CallerWaiting callerWaiting = new CallerWaiting(CallKind.ObvaDexChangeFurnitureForProject, UiHelper.LanguageForApiCall, false,
								new object[] { furnitureForProject });
							MessagingCenter.Send<InternalEvent>(new InternalEvent { Parameter = callerWaiting }, "EnqueueApiCall");
						}
					});
				};

				StackLayoutDefault quantityLayout = new StackLayoutDefault()
				{
					Orientation = StackOrientation.Horizontal,
					HorizontalOptions = LayoutOptions.Start,
					VerticalOptions = LayoutOptions.Center,
				};

				// Each cell keeps its own entry in a field so that the handler above reads the
				// text of the row that was tapped.
				numericEntry = new NumericEntry
				{
					HorizontalOptions = LayoutOptions.Start,
					VerticalOptions = LayoutOptions.Start,
					WidthRequest = 75,
					BackgroundColor = DesignStyleHelper.ConvertFromHex(designStyleApp.Text.BackgroundColor),
					TextColor = DesignStyleHelper.ConvertFromHex(designStyleApp.Text.TextColor),
					Keyboard = Keyboard.Numeric,
					HorizontalTextAlignment = TextAlignment.Center
				};
				UiHelper.ApplyFontFamily(numericEntry, designStyleApp.Text.Font);
				// Entry.Text binds two-way by default, so edits also flow back into
				// QuantityTextInEdition. The send handler still reads numericEntry.Text directly.
				numericEntry.SetBinding(Entry.TextProperty, "QuantityTextInEdition");
				// The entry is disabled on the same condition that hides the two icons.
				numericEntry.SetBinding(VisualElement.IsEnabledProperty, "CanEditOrDelete");
				quantityLayout.Children.Add(numericEntry);

				LabelExtendedViewDefault unit = new LabelExtendedViewDefault(1, designStyleApp)
				{
					HorizontalOptions = LayoutOptions.Fill,
					VerticalOptions = LayoutOptions.Fill,
					BackgroundColor = DesignStyleHelper.ConvertFromHex(designStyleApp.List.ItemBackgroundColor),
					IsClippedToBounds = true,
					Padding = new Thickness(3, 1, 1, 1),
					Label =
					{
						FontSize = 10,
						TextColor = DesignStyleHelper.ConvertFromHex(designStyleApp.List.ItemSubtitleTextColor),
						HorizontalTextAlignment = TextAlignment.Start,
						VerticalOptions = LayoutOptions.CenterAndExpand
					}
				};
				unit.Label.SetBinding(Label.TextProperty, "UnitText");

				quantityLayout.Children.Add(unit);

				// The Add overload takes left, right, top and bottom, with right and bottom
				// exclusive. For example, 0, 1, 0, 2 puts the icon in column 0 across rows 0 and
				// 1.
				cellLayout.Children.Add(removeFurnitureImage, 0, 1, 0, 2);

				cellLayout.Children.Add(user, 1, 2, 0, 1);
				cellLayout.Children.Add(date, 2, 3, 0, 1);
				cellLayout.Children.Add(title, 1, 2, 1, 2);
				cellLayout.Children.Add(quantityLayout, 2, 3, 1, 2);

				cellLayout.Children.Add(removeNumerixImage, 3, 4, 0, 2);

				ContentView cellParent = new ContentView
				{
					HorizontalOptions = LayoutOptions.Fill,
					VerticalOptions = LayoutOptions.Fill,
					BackgroundColor = DesignStyleHelper.ConvertFromHex(designStyleApp.List.BackgroundColor),
					Padding = 0
				};

				// With a border, the grid sits inside a view filled with the border colour. That
				// view's padding of borderSize lets the colour show around the edges.
				if (designStyleApp.List.ItemHasBorder)
				{
					ContentView cellBody = new ContentView
					{
						HorizontalOptions = LayoutOptions.FillAndExpand,
						VerticalOptions = LayoutOptions.FillAndExpand,
						BackgroundColor = DesignStyleHelper.ConvertFromHex(designStyleApp.List.ItemBorderColor),
						Padding = borderSize
					};

					cellBody.Content = cellLayout;
					cellParent.Content = cellBody;
				}
				else
				{
					cellParent.Content = cellLayout;
				}

				return cellParent;
			}
		}

		/// <summary>
		/// The order in the body matters: the styles must be set before BuildLayout, and the sort
		/// controls must exist before RefreshSortState runs.
		/// </summary>
		public FurnitureObvaDex(DataContentPageElement contentElement, bool isModal, PageAnimationType pageAnimation = PageAnimationType.Default)
					: base(pageAnimation,
						   contentElement,
						   contentElement.DesignStylePageSafe())
		{
			if (contentElement == null)
			{
				throw new ArgumentNullException("contentElement");
			}

			// Consumes the handoff value; the instance already holds its own copy from the field
			// initializer.
			CurrentDefaultDate = default(DateTime);
			this.contentElement = contentElement;
			this.IsModal = isModal;
			UiHelper.RefreshNavigationAndStatusBar(contentElement);
			this.pageBase = new PageBase(this, true, contentElement.DesignStylePageSafe());
			// Must run before BuildLayout, because both the layout and every ListCell read this
			// static.
			currentDesignStyleList = this.contentElement.DesignStylePageSafe();
			currentDesignStyleApp = LogicState.CurrentDataContent.DesignStyleSafe().PageDefault;

			this.BackgroundColor = DesignStyleHelper.ConvertFromHex(currentDesignStyleList.Background.BackgroundColor);
			this.Title = UiHelper.FormatBarTitle(this.contentElement.Title, currentDesignStyleApp);
			this.Content = pageBase.PreparePanel(BuildLayout(), false);

			// The first load starts after a short delay and runs on the main thread; the list
			// stays empty until CallResultOk returns.
			Task.Delay(UiConstants.DelayForUiAnimationApiCall).ContinueWith(task =>
			{
				Device.BeginInvokeOnMainThread(() =>
				{
					GetContent();
				});
			});

			pageBase.OnAppearing();

			// Applies the static sort order to the icons and labels that BuildLayout has just
			// created.
			RefreshSortState();

			// Cells post change requests here because they have no page reference. Only
			// ObvaDexChangeFurnitureForProject requests get their ProjectId set; every other
			// CallerWaiting is queued unchanged.
			MessagingCenter.Subscribe<InternalEvent>(this, "EnqueueApiCall", (eventMessage) =>
			{
				UiHelper.BeginInvokeOnMainThreadSafe(async () =>
				{
					if (eventMessage.Parameter is CallerWaiting callerWaiting)
					{
						if (callerWaiting.CallKind == CallKind.ObvaDexChangeFurnitureForProject)
						{
							(callerWaiting.Parameters[0] as FurnitureForProjectChangeRequest).ProjectId = selectedProject;
						}

						await pageBase.EnqueueCaller(callerWaiting);
					}
				});
			});
		}

		/// <summary>
		/// Uses the height stored by the previous page when it lies strictly between 0.5 and 1.5
		/// times the device height; otherwise it uses the device height. Example: with a device
		/// height of 800, a stored 700 returns 700, while 0 or 1300 returns 800.
		/// </summary>
		private float DeviceHeightSafe()
		{
			float deviceHeight = UiHelper.DeviceHeight;
			if (layoutFullHeight > deviceHeight * 0.5 && layoutFullHeight < deviceHeight * 1.5)
			{
				return (float)layoutFullHeight;
			}

			return deviceHeight;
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

		/// <summary>
		/// Removes the subscription made in the constructor so that a destroyed page stops queuing
		/// calls.
		/// </summary>
		protected override void PageDestroyedHook()
		{
			base.PageDestroyedHook();
			MessagingCenter.Unsubscribe<InternalEvent>(this, "EnqueueApiCall");
		}

		/// <summary>
		/// Runs when a child page, such as the creation page, is popped. It reloads from the server
		/// so that additions made there appear in the list.
		/// </summary>
		public override void PageActivatedAfterChildPop()
		{
			base.PageActivatedAfterChildPop();
			listView.IsRefreshing = true;
			GetContent();
		}

		private View BuildLayout()
		{
			Thickness padding = currentDesignStyleList.PaddingPlatform;
			Thickness padding2TS = new Thickness(padding.Left + 5, padding.Top + 20, padding.Right + 5, padding.Bottom + 20);
			Thickness padding2TS05 = new Thickness(padding.Left + 5, padding.Top + 5, padding.Right + 5, padding.Bottom + 5);

			// Row height is the style's row height plus the item's top and bottom padding,
			// rounded. For example, 50 + 5 + 5 gives 60. GetSearchList also uses this value to
			// size the list.
			listView = new ListViewDefault(currentDesignStyleList)
			{
				VerticalOptions = LayoutOptions.Start,
				HorizontalOptions = LayoutOptions.FillAndExpand,
				RowHeight = (int)Math.Round(currentDesignStyleList.List.RowHeightPlatform + currentDesignStyleList.List.ItemPaddingPlatform.Top +
				currentDesignStyleList.List.ItemPaddingPlatform.Bottom),
				ItemTemplate = new DataTemplate(typeof(ListCell))
			};

			// Selection is cleared at once; actions are handled by gesture recognizers inside the
			// cell.
			listView.ItemSelected += ListViewItemSelected;

			// The search row is filterHeight plus a border above and below: 40 + 2 × 2 = 44.
			double filterHeight = 40d;
			double filtersBorderHeight = 2d;
			double extraHeight = 0d;

			// Rows from top to bottom: search bar, everybody switch, sort menu, and the list. The
			// list row's height is set later from DeviceHeightSafe.
			generalGridLayout = new Grid
			{
				VerticalOptions = LayoutOptions.FillAndExpand,
				HorizontalOptions = LayoutOptions.FillAndExpand,
				Padding = 0,
				ColumnSpacing = 0,
				RowSpacing = 0,
				BackgroundColor = DesignStyleHelper.ConvertFromHex(currentDesignStyleApp.Background.BackgroundColor),
				IsClippedToBounds = true,
				ColumnDefinitions =
				{
					new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Star) },
				},
				RowDefinitions =
				{
					new RowDefinition() { Height = new GridLength(filterHeight + (2d * filtersBorderHeight), GridUnitType.Absolute) },
					new RowDefinition() { Height = new GridLength(50, GridUnitType.Absolute) },
					new RowDefinition() { Height = new GridLength(50, GridUnitType.Absolute) },
					new RowDefinition() { Height = new GridLength(1, GridUnitType.Absolute) }
				},
			};

			Grid searchGridLayout = new Grid
			{
				VerticalOptions = LayoutOptions.Start,
				HorizontalOptions = LayoutOptions.FillAndExpand,
				Padding = 0,
				ColumnSpacing = 0,
				RowSpacing = 0,
				BackgroundColor = DesignStyleHelper.ConvertFromHex(currentDesignStyleApp.Button.BackgroundColor),
				IsClippedToBounds = true,
				ColumnDefinitions =
				{
					new ColumnDefinition() { Width = new GridLength(filterHeight, GridUnitType.Absolute) },
					new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Star) }
				},
				RowDefinitions =
				{
					new RowDefinition() { Height = new GridLength(filterHeight + (2d * filtersBorderHeight), GridUnitType.Absolute) }
				},
			};

			Image searchImage = new Image
			{
				HeightRequest = (filterHeight - 10),
				WidthRequest = (filterHeight - 10),
				Margin = 0,
				VerticalOptions = LayoutOptions.Center,
				HorizontalOptions = LayoutOptions.Center,
				Aspect = Aspect.AspectFit,
				Source = GetImageSourceFromPicturePageIndex(11)
			};

			// Top and bottom padding of filtersBorderHeight fill the 44-unit row around the
			// 40-unit entry, leaving the Button-coloured grid visible as a border.
			searchEntry = new EntryViewDefault(currentDesignStyleApp)
			{
				HorizontalOptions = LayoutOptions.FillAndExpand,
				Padding = new Thickness(0, filtersBorderHeight, 0, filtersBorderHeight)
			};
			searchEntry.Entry.Placeholder = SpecificResourcesAccessor.GetString("search");
			searchEntry.Entry.Keyboard = Keyboard.Plain;
			searchEntry.Entry.BackgroundColor = Color.White;
			// Each keystroke lower-cases the text, strips diacritics, and refilters the whole
			// list.
			searchEntry.Entry.TextChanged += (object sender, TextChangedEventArgs args) =>
			{
				var searchText = args.NewTextValue.ToLower();
				searchText = searchText.RemoveDiacritics();

				GetSearchList(searchText);
			};

			searchGridLayout.Children.Add(searchImage, 0, 1, 0, 1);
			searchGridLayout.Children.Add(searchEntry, 1, 2, 0, 1);

			StackLayoutDefault everybodyLayout = new StackLayoutDefault()
			{
				Orientation = StackOrientation.Horizontal,
				Padding = 10
			};

			// Starts from the static switch state, so a new page instance shows the same owner
			// filter as the last one.
			everybodySwitch = new CustomSwitch
			{
				HorizontalOptions = LayoutOptions.Start,
				VerticalOptions = LayoutOptions.Start,
				IsToggled = everybodySwitchToggled
			};
			everybodySwitch.Toggled += EverybodySwitch_Toggled;

			everybodyLayout.Children.Add(everybodySwitch);

			LabelViewDefault everybodyLabel = new LabelViewDefault(currentDesignStyleApp)
			{
				HorizontalOptions = LayoutOptions.FillAndExpand
			};
			everybodyLabel.Label.FontSize = 14;
			everybodyLabel.Label.Text = SpecificResourcesAccessor.GetString("FurnitureSeeEverybody");

			everybodyLayout.Children.Add(everybodyLabel);

			// Columns: date icon, date label, furniture icon, furniture label, a star column that
			// takes the spare width, and the add icon at the far right.
			Grid sortMenuLayout = new Grid
			{
				VerticalOptions = LayoutOptions.Start,
				HorizontalOptions = LayoutOptions.FillAndExpand,
				Padding = new Thickness(5, 8),
				ColumnSpacing = 0,
				RowSpacing = 0,
				BackgroundColor = Color.White,
				IsClippedToBounds = true,
				ColumnDefinitions =
				{
					new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Auto) },
					new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Auto) },
					new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Auto) },
					new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Auto) },
					new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Star) },
					new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Auto) }
				},
				RowDefinitions =
				{
					new RowDefinition() { Height = new GridLength(1, GridUnitType.Auto) }
				},
			};

			sortAscending = GetImageSourceFromPicturePageIndex(20);
			sortDescending = GetImageSourceFromPicturePageIndex(18);

			sortDateImage = new Image
			{
				HeightRequest = 35,
				WidthRequest = 35,
				Margin = 0,
				VerticalOptions = LayoutOptions.Center,
				HorizontalOptions = LayoutOptions.Center,
				Aspect = Aspect.AspectFit,
				Source = sortDescending
			};
			sortMenuLayout.Children.Add(sortDateImage, 0, 0);
			// The date icon flips between ascending and descending date order; from either
			// furniture order it switches to newest first.
			sortDateImage.GestureRecognizers.Add(new TapGestureRecognizer
			{
				Command = new Command(() =>
				{
					if (currentSortCriteria == SortCriteria.DateAsc)
					{
						currentSortCriteria = SortCriteria.DateDesc;
					}
					else if (currentSortCriteria == SortCriteria.DateDesc)
					{
						currentSortCriteria = SortCriteria.DateAsc;
					}
					else
					{
						currentSortCriteria = SortCriteria.DateDesc;
					}

					RefreshSortState();
					RefreshSearchList();
				})
			});

			sortDateLabel = new LabelViewDefault(currentDesignStyleApp)
			{
				HorizontalOptions = LayoutOptions.FillAndExpand,
				VerticalOptions = LayoutOptions.CenterAndExpand,
				Padding = new Thickness(0, 0, 30, 0)
			};
			sortDateLabel.Label.FontSize = 14;
			sortDateLabel.Label.Text = SpecificResourcesAccessor.GetString("SortDate");

			sortMenuLayout.Children.Add(sortDateLabel, 1, 0);

			sortFurnitureImage = new Image
			{
				HeightRequest = 35,
				WidthRequest = 35,
				Margin = 0,
				VerticalOptions = LayoutOptions.Center,
				HorizontalOptions = LayoutOptions.Center,
				Aspect = Aspect.AspectFit,
				Source = sortDescending
			};
			// The furniture icon flips between ascending and descending name order; from either
			// date order it switches to ascending.
			sortFurnitureImage.GestureRecognizers.Add(new TapGestureRecognizer
			{
				Command = new Command(() =>
				{
					if (currentSortCriteria == SortCriteria.FurnitureDesc)
					{
						currentSortCriteria = SortCriteria.FurnitureAsc;
					}
					else if (currentSortCriteria == SortCriteria.FurnitureAsc)
					{
						currentSortCriteria = SortCriteria.FurnitureDesc;
					}
					else
					{
						currentSortCriteria = SortCriteria.FurnitureAsc;
					}

					RefreshSortState();
					RefreshSearchList();
				})
			});
			sortMenuLayout.Children.Add(sortFurnitureImage, 2, 0);

			sortFurnitureLabel = new LabelViewDefault(currentDesignStyleApp)
			{
				HorizontalOptions = LayoutOptions.FillAndExpand,
				VerticalOptions = LayoutOptions.CenterAndExpand,
			};
			sortFurnitureLabel.Label.FontSize = 14;
			sortFurnitureLabel.Label.Text = SpecificResourcesAccessor.GetString("SortFurniture");

			sortMenuLayout.Children.Add(sortFurnitureLabel, 3, 0);

			// Add icon. Its visibility is set from the load response's CanAdd in CallResultOk.
			addFurnitureImage = new Image
			{
				HeightRequest = 35,
				WidthRequest = 35,
				Margin = 0,
				VerticalOptions = LayoutOptions.Center,
				HorizontalOptions = LayoutOptions.Center,
				Aspect = Aspect.AspectFit,
				Source = GetImageSourceFromPicturePageIndex(0)
			};
			sortMenuLayout.Children.Add(addFurnitureImage, 5, 0);
			addFurnitureImage.GestureRecognizers.Add(new TapGestureRecognizer
			{
				Command = new Command(async () =>
				{
					if (!DoubleTapChecker.CheckDoubleTap())
					{
						return;
					}

					// Hands the current response, this page's content height and the default date
					// to FurnitureCreationObvaDex through the singleton and its static. The new
					// page reads the height back as its layoutFullHeight.
					ObvaDexManager.Instance().FurnitureForProjectResponse = furnitureForProjectResponse;
					ObvaDexManager.Instance().LayoutFullHeight = Content.Height;
					FurnitureCreationObvaDex.CurrentDefaultDate = currentDefaultDate;

					// The creation page's element is looked up by its tag in the current data
					// content.
					var dataContentPageElement = DataContentSearchHelper.GetDataContentPageElementFromTagName(LogicState.CurrentDataContent, "obvadex.furnituresnew", false);
					Page page = new FurnitureCreationObvaDex(dataContentPageElement.Element, false, PageAnimationType.Default);

					page.Title = UiHelper.FormatBarTitle(Title, currentDesignStyleApp);
					await NavigationState.NavigationPage.Navigation.PushAsync(page, false);
				})
			});

			// Shares grid row 3 with the list and is shown by GetSearchList only when no rows
			// match.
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

			// List row height is the usable height minus the three rows above it. For example, 800
			// − 44 − 50 − 50 + 0 = 656.
			generalGridLayout.RowDefinitions[3].Height = new GridLength(DeviceHeightSafe() - (filterHeight + (2.0 * filtersBorderHeight)) - 50 - 50 + extraHeight, GridUnitType.Absolute);

			listViewContainer = new StackLayout()
			{
				Orientation = StackOrientation.Vertical,
				HorizontalOptions = LayoutOptions.FillAndExpand,
				VerticalOptions = LayoutOptions.Start
			};

			listViewContainer.Children.Add(listView);

			View scrollContainer;
			// On iOS the list container is wrapped in its own ScrollView; on other platforms the
			// container goes directly into the row.
			if (Device.RuntimePlatform == Device.iOS)
			{
				scrollContainer = new ScrollView
				{
					HorizontalOptions = LayoutOptions.FillAndExpand,
					VerticalOptions = LayoutOptions.FillAndExpand,
					Content = listViewContainer
				};
			}
			else
			{
				scrollContainer = listViewContainer;
			}

			generalGridLayout.Children.Add(searchGridLayout, 0, 0);
			generalGridLayout.Children.Add(everybodyLayout, 0, 1);
			generalGridLayout.Children.Add(sortMenuLayout, 0, 2);
			generalGridLayout.Children.Add(scrollContainer, 0, 3);
			generalGridLayout.Children.Add(noItemInListLabel, 0, 3);

			// Starts with an empty list; GetSearchList fills it after the first response arrives.
			searchList = new List<FurnitureContainerNotify>();
			listView.ItemsSource = searchList;

			// The whole grid scrolls as one, so the fixed row heights can exceed the visible area.
			return new ScrollView
			{
				HorizontalOptions = LayoutOptions.FillAndExpand,
				VerticalOptions = LayoutOptions.FillAndExpand,
				Content = generalGridLayout
			};
		}

		private void EverybodySwitch_Toggled(object sender, ToggledEventArgs e)
		{
			// Stores the new state in the static field before refiltering, so the next page
			// instance starts with it.
			everybodySwitchToggled = everybodySwitch.IsToggled;
			RefreshSearchList();
		}

		/// <summary>
		/// Refilters using whatever is in the search box; a null entry text counts as empty and
		/// shows every item allowed by the switch.
		/// </summary>
		private void RefreshSearchList()
		{
			string searchText = (searchEntry.Entry.Text ?? string.Empty).ToLower();
			searchText = searchText.RemoveDiacritics();

			GetSearchList(searchText);
		}

		/// <summary>
		/// Shows the active criterion at full opacity and the other at half. An inactive icon shows
		/// the direction a tap will choose: descending for date and ascending for furniture.
		/// </summary>
		private void RefreshSortState()
		{
			if (currentSortCriteria == SortCriteria.DateAsc)
			{
				sortDateLabel.Label.Opacity = 1;
				sortFurnitureLabel.Label.Opacity = 0.5;
				sortDateImage.Opacity = 1;
				sortFurnitureImage.Opacity = 0.5;

				sortDateImage.Source = sortAscending;
				sortFurnitureImage.Source = sortAscending;
			}
			else if (currentSortCriteria == SortCriteria.DateDesc)
			{
				sortDateLabel.Label.Opacity = 1;
				sortFurnitureLabel.Label.Opacity = 0.5;
				sortDateImage.Opacity = 1;
				sortFurnitureImage.Opacity = 0.5;

				sortDateImage.Source = sortDescending;
				sortFurnitureImage.Source = sortAscending;
			}
			else if (currentSortCriteria == SortCriteria.FurnitureAsc)
			{
				sortDateLabel.Label.Opacity = 0.5;
				sortFurnitureLabel.Label.Opacity = 1;
				sortDateImage.Opacity = 0.5;
				sortFurnitureImage.Opacity = 1;

				sortDateImage.Source = sortDescending;
				sortFurnitureImage.Source = sortAscending;
			}
			else if (currentSortCriteria == SortCriteria.FurnitureDesc)
			{
				sortDateLabel.Label.Opacity = 0.5;
				sortFurnitureLabel.Label.Opacity = 1;
				sortDateImage.Opacity = 0.5;
				sortFurnitureImage.Opacity = 1;

				sortDateImage.Source = sortDescending;
				sortFurnitureImage.Source = sortDescending;
			}
		}

		/// <summary>
		/// Queues the load request for selectedProject and shows the waiting indicator.
		/// CallResultOk hides the indicator when the reply arrives.
		/// </summary>
		private void GetContent()
		{
			Device.BeginInvokeOnMainThread(async () =>
			{
				FurnitureForProjectRequest furnitureForProject = new FurnitureForProjectRequest()
				{
					EmployeeUser = Settings.Account.Email,
					ProjectId = selectedProject
				};

				CallerWaiting callerWaiting = new CallerWaiting(CallKind.ObvaDexFurnitureForProject, UiHelper.LanguageForApiCall, false,
					new object[] { furnitureForProject });

				pageBase?.ShowWaiting();
				await pageBase.EnqueueCaller(callerWaiting);
			});
		}

		/// <summary>
		/// Does nothing until a response has been stored, so typing before the first load shows
		/// nothing.
		/// </summary>
		private void GetSearchList(string searchText)
		{
			Device.BeginInvokeOnMainThread(() =>
			{
				if (searchList != null && furnitureForProjectResponse != null)
				{
					listView.IsRefreshing = true;

					try
					{
						searchList.Clear();
						// Without the switch only items with IsOwn appear. An empty search text
						// matches every item; otherwise the item's SearchText must contain the
						// text after both are lower-cased and stripped of diacritics.
						bool isChecked = everybodySwitch.IsToggled;
						foreach (FurnitureContainer item in furnitureForProjectResponse.Furnitures)
						{
							if (isChecked || item.IsOwn)
							{
								if (string.IsNullOrEmpty(searchText) || item.SearchText.ToLower().RemoveDiacritics().Contains(searchText.ToLower().RemoveDiacritics()))
								{
									searchList.Add(new FurnitureContainerNotify(item));
								}
							}
						}

						// OrderBy returns a new list, so searchList is replaced. The previous list
						// was only cleared and refilled above.
						if (currentSortCriteria == SortCriteria.DateAsc)
						{
							searchList = searchList.OrderBy(x => x.FurnitureDate).ToList();
						}
						else if (currentSortCriteria == SortCriteria.DateDesc)
						{
							searchList = searchList.OrderByDescending(x => x.FurnitureDate).ToList();
						}
						else if (currentSortCriteria == SortCriteria.FurnitureAsc)
						{
							searchList = searchList.OrderBy(x => x.FurnitureName).ToList();
						}
						else if (currentSortCriteria == SortCriteria.FurnitureDesc)
						{
							searchList = searchList.OrderByDescending(x => x.FurnitureName).ToList();
						}

						// Setting ItemsSource to null first forces the ListView to rebuild from
						// the new list, since a List<T> raises no change notifications.
						listView.ItemsSource = null;
						listView.ItemsSource = searchList;

						if (searchList.Count > 0)
						{
							listView.ScrollTo(searchList[0], ScrollToPosition.Start, false);
							noItemInListLabel.IsVisible = false;
						}
						else
						{
							noItemInListLabel.IsVisible = true;
						}

						// Sizes the list to show every row without inner scrolling. For example, 5
						// rows at height 60 with a separator of 1 give 305, and the container adds
						// the platform-dependent extra height.
						int extraHeight = UiHelper.DeviceOnPlatform(270, 0, 0);
						listView.HeightRequest = (searchList.Count * (listView.RowHeight + ObvaDexManager.ListSeperatorHeight));
						listViewContainer.HeightRequest = listView.HeightRequest + extraHeight;
					}
					catch (Exception)
					{
					}
					finally
					{
						// Runs even when filtering throws, so the refresh spinner is always
						// cleared.
						listView.IsRefreshing = false;
					}
				}
			});
		}

		private void ListViewItemSelected(object sender, SelectedItemChangedEventArgs e)
		{
			listView.SelectedItem = null;
		}

		/// <summary>
		/// Forwards completion of each queued call to pageBase.
		/// </summary>
		public void TaskDone(CallerWaiting callerWaiting, object result, Exception raisedException)
		{
			pageBase?.TaskDone(callerWaiting, result, raisedException);
		}

		/// <summary>
		/// Shows a generic network error for an invalid result, whichever call produced it.
		/// </summary>
		public void CallInvalidResult(CallerWaiting callerWaiting, object result)
		{
			if (callerWaiting == null)
			{
				throw new ArgumentNullException("callerWaiting");
			}

			// this method is called on a background thread
			Device.BeginInvokeOnMainThread(async () =>
			{
				await NavigationState.NavigationPage.DisplayAlert(GlobalResources.GeneralInformation, GlobalResources.NetworkError, GlobalResources.Ok);
			});
		}

		/// <summary>
		/// Both call kinds return a FurnitureForProjectResponse that replaces the stored one. Only
		/// the load call also updates the add icon and the info captions.
		/// </summary>
		public void CallResultOk(CallerWaiting callerWaiting, object result)
		{
			// this method is called on a background thread
			if (callerWaiting == null)
			{
				throw new ArgumentNullException("callerWaiting");
			}

			if (callerWaiting.CallKind == CallKind.ObvaDexFurnitureForProject)
			{
				FurnitureForProjectResponse furnitureForProject = result as FurnitureForProjectResponse;

				if (furnitureForProject != null)
				{
					// On errors or warnings the response is discarded and the list keeps its
					// previous contents.
					if (CheckIfNoWarningAndError(furnitureForProject))
					{
						// The field is written here on the calling thread; the refresh that reads
						// it runs later on the main thread.
						furnitureForProjectResponse = furnitureForProject;
						Device.BeginInvokeOnMainThread(() =>
						{
							addFurnitureImage.IsVisible = furnitureForProjectResponse.CanAdd;
							infoLabel1 = furnitureForProjectResponse.Info1Label;
							infoLabel2 = furnitureForProjectResponse.Info2Label;
							RefreshSearchList();
						});
					}
				}
			}
			else if (callerWaiting.CallKind == CallKind.ObvaDexChangeFurnitureForProject)
			{
				FurnitureForProjectResponse furnitureForProject = result as FurnitureForProjectResponse;

				if (furnitureForProject != null)
				{
					if (CheckIfNoWarningAndError(furnitureForProject))
					{
						// The change reply carries the updated list, so refiltering shows the
						// removal or new quantity without another load.
						furnitureForProjectResponse = furnitureForProject;
						Device.BeginInvokeOnMainThread(() =>
						{
							RefreshSearchList();
						});
					}
				}
			}

			// The waiting indicator is hidden after any result, including rejected responses and
			// other call kinds.
			pageBase?.HideWaiting();
		}

		/// <summary>
		/// Joins every error message and then every warning message, each followed by "\n". For
		/// example, error "A" and warning "B" give "A\nB\n". Any entry, even one with an empty
		/// message, makes the text non-empty, so the method shows it and returns false. It returns
		/// true only when both lists are empty.
		/// </summary>
		public bool CheckIfNoWarningAndError(ResponseBase responseBase)
		{
			string errorsOrWarnings = string.Empty;
			foreach (ResponseStatusItem item in responseBase.Errors)
			{
				errorsOrWarnings = errorsOrWarnings + item.Message + "\n";
			}

			foreach (ResponseStatusItem item in responseBase.Warnings)
			{
				errorsOrWarnings = errorsOrWarnings + item.Message + "\n";
			}

			if (errorsOrWarnings != string.Empty)
			{
				Device.BeginInvokeOnMainThread(async () =>
				{
					await NavigationState.NavigationPage.DisplayAlert(GlobalResources.GeneralInformation, errorsOrWarnings, GlobalResources.Ok);
				});

				return false;
			}

			return true;
		}

		/// <summary>
		/// Ignores callerWaiting and returns the same fixed Uri on every call.
		/// </summary>
		public Uri AlternativeWebpage(CallerWaiting callerWaiting)
		{
			// no constant yet
			return new Uri("http://www.company.example/");
		}
	}
}
