/*
 * Turns content elements and menu detail entries into pages. CreatePageElement picks the page
 * class by page type first, then by the tags of application-specific modules when the current
 * application matches, and then by element type. Its last fallback is a stack or a scrolling
 * stack. Some branches act instead of building a page (opening a link, sharing, pushing a linked
 * page) and may return null. CreatePageExtendedElement maps a menu detail entry to a page,
 * resolving ordinary entries through the selected menu position and CreatePageElement, and both
 * record an analytics view for a titled result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MobileApp.Common;
using MobileApp.Common.ApiContainer;
using MobileApp.Common.Enums;
using MobileApp.Helpers;
using MobileApp.Logic;
using MobileApp.Resources;
using MobileApp.Specific;
using MobileApp.Ui.Container;
using MobileApp.Ui.Helper;
using MobileApp.Ui.Pages;
using MobileApp.Ui.ViewElement;
using Xamarin.Forms;

namespace MobileApp.Ui.ViewElement
{
	public static class PageManager
	{
		/// <summary>
		/// Forwards with the default animation; when all six arguments are given, C# overload
		/// resolution picks this overload over the one with optional parameters.
		/// </summary>
		public static Page CreatePageElement(DataContentPage contentPage, PageType pageType, DataContentPageElement element, DataContentPageElement[] news, bool isModal, bool forcePage)
		{
			return CreatePageElement(contentPage, pageType, element, news, isModal, forcePage, PageAnimationType.Default);
		}

		/// <summary>
		/// Branches are tested top to bottom and the first match wins, so page type outranks tags
		/// and tags outrank element type. title is not set on the page; it only feeds the analytics
		/// call at the end.
		/// </summary>
		public static Page CreatePageElement(DataContentPage contentPage, PageType pageType, DataContentPageElement element, DataContentPageElement[] news = null, bool isModal = false, bool forcePage = false, PageAnimationType pageAnimation = PageAnimationType.Default)
		{
			string title = null;
			Page page = null;
			//Detect Page Element Type
			if (pageType == PageType.News)
			{
				title = GlobalResources.News;
				page = new NewsContent(contentPage, element, news, isModal, pageAnimation);
			}
			else if (pageType == PageType.Favorites)
			{
				title = GlobalResources.Favorites;
				// Favorites get a new synthetic element on each call, its children built by the
				// favorites handler at that moment.
				page = new SimpleStackContent(
					new DataContentPageElement
					{
						Type = 8,
						Subtype = 8,
						Childs = FavoritesHandler.BuildPageElementFavoriteArray()
					},
					isModal,
					pageAnimation
				);
				//to display the correct title with "back" button
				if (contentPage != null && string.IsNullOrEmpty(page.Title))
				{
					// contentPage is null on the menu path, so there the page keeps whatever title
					// it set itself.
					page.Title = contentPage.Title;
				}
			}
			else if (pageType == PageType.CreateNotification)
			{
				title = GlobalResources.CreateNotification;
				page = new CreateNotificationPage();
			}
			else if (pageType == PageType.NotificationCategories)
			{
				title = GlobalResources.ConfigureNotifications;
				page = new NotificationParametersPage(pageAnimation);
			}
			else if (pageType == PageType.AR_camera)
			{
				page = new ARPage(element, isModal, pageAnimation, MobileApp.Common.ARMode.Camera);
			}
			else if (pageType == PageType.AR_web)
			{
				page = new ARPage(element, isModal, pageAnimation, MobileApp.Common.ARMode.Web);
			}
			else if (pageType == PageType.Pdf)
			{
				page = new PDFPage(element, isModal, pageAnimation);
			}

			else if (element != null && LogicHelper.CurrentApplication == SpecificApplication.ObvaDex
				&& element.Tags != null && element.Tags.Where(t => t.StartsWith("obvadex.")).Count() > 0)
			{
				// Within the module branch, tag checks run in order and the first tag found
				// decides. For example, an element tagged with both the week list tag and the day
				// detail tag gets the week/day list page. Some entry tags set shared manager
				// selections before the page is built.
				if (element.Tags.Where(t => t == "obvadex.year_list").Count() > 0)
				{
					// SelectedYearIndex receives the current year number itself, as the today
					// branch below also does.
					Specific.Logic.ObvaDex.ObvaDexManager.Instance().SelectedYearIndex = DateTime.Now.Year;
					page = new Specific.Ui.ObvaDex.YearObvaDex(element, isModal, pageAnimation);
				}
				else if (element.Tags.Where(t => t == "obvadex.week_list" || t == "obvadex.day_list").Count() > 0)
				{
					page = new Specific.Ui.ObvaDex.WeekDayListObvaDex(element, isModal, pageAnimation);
				}
				else if (element.Tags.Where(t => t == "obvadex.day_detail").Count() > 0)
				{
					page = new Specific.Ui.ObvaDex.DayDetailObvaDex(element, isModal, pageAnimation);
				}
				else if (element.Tags.Where(t => t == "obvadex.today").Count() > 0)
				{
					// Points the day detail at the current day, month and year and clears both
					// validation flags. The result is the same page as the day detail tag, but on
					// today.
					Specific.Logic.ObvaDex.ObvaDexManager.Instance().SelectedDayIndex = DateTime.Now.Day;
					Specific.Logic.ObvaDex.ObvaDexManager.Instance().SelectedMonthIndex = DateTime.Now.Month;
					Specific.Logic.ObvaDex.ObvaDexManager.Instance().SelectedYearIndex = DateTime.Now.Year;
					Specific.Logic.ObvaDex.ObvaDexManager.Instance().ByDayValidationBySup = false;
					Specific.Logic.ObvaDex.ObvaDexManager.Instance().ByDayValidationByPm = false;
					page = new Specific.Ui.ObvaDex.DayDetailObvaDex(element, isModal, pageAnimation);
				}
				else if (element.Tags.Where(t => t == "obvadex.event_detail").Count() > 0)
				{
					page = new Specific.Ui.ObvaDex.EventDetailObvaDex(element, isModal, pageAnimation);
				}
				else if (element.Tags.Where(t => t == "obvadex.places").Count() > 0)
				{
					// Places and map open the same page type; the ShowMap flag set just before is
					// the only difference.
					Specific.Logic.ObvaDex.ObvaDexManager.Instance().ShowMap = false;
					page = new Specific.Ui.ObvaDex.ProjectMapListObvaDex(element, isModal, pageAnimation);
				}
				else if (element.Tags.Where(t => t == "obvadex.map").Count() > 0)
				{
					Specific.Logic.ObvaDex.ObvaDexManager.Instance().ShowMap = true;
					page = new Specific.Ui.ObvaDex.ProjectMapListObvaDex(element, isModal, pageAnimation);
				}
				else if (element.Tags.Where(t => t == "obvadex.photo_grid").Count() > 0)
				{
					page = new Specific.Ui.ObvaDex.PhotoGridObvaDex(element, isModal, pageAnimation);
				}
				else if (element.Tags.Where(t => t == "obvadex.validationprojectmanager").Count() > 0)
				{
					page = new Specific.Ui.ObvaDex.ValidationProjectsObvaDex(element, isModal, pageAnimation);
				}
				else if (
					element.Tags.Where(t => t == "obvadex.validationsuperior" || t == "obvadex.validation_employee_list").Count() > 0
				)
				{
					// Both tags open the employee validation page. Only the superior tag resets
					// SelectedProjectId to -1; the employee list tag keeps the current selection.
					if (element.Tags.Where(t => t == "obvadex.validationsuperior").Count() > 0)
					{
						Specific.Logic.ObvaDex.ObvaDexManager.Instance().SelectedProjectId = -1;
					}
					page = new Specific.Ui.ObvaDex.ValidationEmployeesObvaDex(element, isModal, pageAnimation);
				}
				else if (element.Tags.Where(t => t == "obvadex.validation_day_list").Count() > 0)
				{
					page = new Specific.Ui.ObvaDex.ValidationDaysObvaDex(element, isModal, pageAnimation);
				}
				else if (element.Tags.Where(t => t == "obvadex.rejecteddays").Count() > 0)
				{
					// Same page type as the day list tag; only this branch sets the static view
					// kind before construction.
					Specific.Ui.ObvaDex.ValidationDaysObvaDex.ViewSubKindInstance = Specific.Ui.ObvaDex.ValidationDaysObvaDex.ViewSubKind.EmployeeRejectedDays;
					page = new Specific.Ui.ObvaDex.ValidationDaysObvaDex(element, isModal, pageAnimation);
				}
				else if (element.Tags.Where(t => t == "obvadex.furnitures").Count() > 0)
				{
					page = new Specific.Ui.ObvaDex.FurnitureProjectsObvaDex(element, isModal, pageAnimation);
				}
				else if (element.Tags.Where(t => t == "obvadex.furnituresbyproject").Count() > 0)
				{
					page = new Specific.Ui.ObvaDex.FurnitureObvaDex(element, isModal, pageAnimation);
				}
				else if (element.Tags.Where(t => t == "obvadex.furnituresnew").Count() > 0)
				{
					page = new Specific.Ui.ObvaDex.FurnitureCreationObvaDex(element, isModal, pageAnimation);
				}
				else if (element.Tags.Where(t => t == "obvadex.timeclock").Count() > 0)
				{
					page = new Specific.Ui.ObvaDex.TimeClockObvaDex(element, isModal, pageAnimation);
				}
				else if (element.Tags.Where(t => t == "obvadex.timeclockprojectmanager").Count() > 0)
				{
					page = new Specific.Ui.ObvaDex.TimeClockProjectManagerObvaDex(element, isModal, pageAnimation);
				}
				else if (UseSimpleStackContentForElement(element))
				{
					page = new SimpleStackContent(
						element,
						isModal,
						pageAnimation
					);
				}
				else
				{
					page = new SimpleScrollStackContent(
						element,
						isModal,
						pageAnimation
					);
				}
			}
			// The other customers' modules, chosen like ObvaDex's: MitaLix by its tags, PrinoVex's identity scan by its
			// tag (the booking it opens is "prinovex.newbooking").
			else if (element != null && LogicHelper.CurrentApplication == SpecificApplication.MitaLix
				&& element.Tags != null && element.Tags.Any(t => t.StartsWith("mitalix.")))
			{
				// The tracks tag selects the track page; any other tag with the module prefix
				// opens the main page.
				page = element.Tags.Contains("mitalix.tracks")
					? new Specific.Ui.MitaLix.TrackSelectionMitaLix(element, isModal, pageAnimation)
					: (Page)new Specific.Ui.MitaLix.MainMitaLix(element, isModal, pageAnimation);
			}
			else if (element != null && element.Tags != null && element.Tags.Contains("prinovex.scanid"))
			{
				// This check depends only on the tag, not on the current application.
				page = new Specific.Ui.PrinoVex.ScanId(element, isModal, pageAnimation);
			}
			else
			{
				if (element != null && (element.ElementType == ElementType.Container || element.ElementType == ElementType.Complex))
				{
					// The first share link child lacking the
					// "position.content" tag supplies the page's url and text.
					var child = element.Childs?.FirstOrDefault(c => c.ElementType == ElementType.ShareLink && (c.Tags == null || !c.Tags.Any(t => t == "position.content")));
					if (child != null)
					{
						// The element instance itself is changed, so the copied url and text
						// remain on that object.
						element.Url = child.Url;
						element.DisplayText = child.DisplayText;
					}
					page = new ComplexStackContent(element, isModal, pageAnimation);
				}
				else if (element != null && element.ElementType == ElementType.Carousel)
				{
					page = new CarouselContent(element, isModal, pageAnimation);
				}
				else if (element != null && element.ElementType == ElementType.Quiz)
				{
					page = new QuizPage(element, isModal, pageAnimation);
				}
				else if (element != null && element.ElementType == ElementType.Contact)
				{
					page = new Contact(element, isModal, pageAnimation);
				}
				else if (element != null && element.ElementType == ElementType.Form)
				{
					// For the application checked here, a form opens the dedicated page only when
					// its tags are exactly the single accident tag and the current data content
					// has Id 2. Any other form gets a scrolling stack rather than FormPage.
					if (MobileApp.Logic.LogicHelper.CurrentApplication == SpecificApplication.Obdavio)
					{
						if (element.Tags != null && element.Tags.Length == 1
							 && element.Tags.First() == "accident"
							  && LogicState.CurrentDataContent.Id == 2 /* first library */
							)
						{
							title = "Accident OBDAVIO";
							page = new Specific.Ui.AccidentObdavio(element, isModal, pageAnimation);
						}
						else
						{
							page = new SimpleScrollStackContent(element, isModal, pageAnimation);
						}
					}
					else
					{
						page = new FormPage(element, isModal, pageAnimation);
					}
				}
				else if (element != null && element.ElementType == ElementType.Link)
				{
					title = "External Link";
					// The extension test runs on a lower-cased copy, so ".PDF" also opens inside
					// the app as a page. Any other url is handed off and page stays null.
					var url = TelmerixHelper.FormatLink(element.Url);
					if (url.ToLower().EndsWith(".pdf"))
					{
						page = TelmerixHelper.BuildPDFPage(element.Id, element.DisplayText, url);
					}
					else
					{
						try
						{
							// new Uri throws on a malformed url; the catch shows an alert instead,
							// and null is still returned.
							TelmerixHelper.OpenUri(new Uri(url));
						}
						catch (Exception)
						{
							NavigationState.NavigationPage.DisplayAlert(GlobalResources.GeneralError, GlobalResources.InvalidUrlLink, GlobalResources.Ok);
						}

					}
				}
				else if (element != null && element.ElementType == ElementType.ShareLink)
				{
					title = "Share Link";
					var url = TelmerixHelper.FormatLink(element.Url);
					ShareHandler.ShareThis("ObvaDex", element.DisplayText, url);
				}
				else if (element != null && element.Tags != null && element.Tags.Where(t => t == "menu.tabs").Count() > 0)
				{
					// This tag check comes after the element type checks, so it only reaches
					// elements of other types. The tabs page is built from the first page of the
					// current data content, not from this element.
					page = new MenuTabsElement(LogicState.CurrentDataContent.Pages[0].Element);
				}
				else if (element != null && element.ElementType == ElementType.InternalLink)
				{
					title = "Internal Link";
					// A LinkedPageId of 0 pushes nothing. Either way the result is null unless
					// forcePage, which turns it into an EmptyPage.
					if (element.LinkedPageId != 0)
					{
						MobileApp.Helpers.NavigationHelper.FindAndPushMatchingPage(element.LinkedPageId, pageAnimation);
					}
					if (forcePage)
					{
						page = new EmptyPage();
					}
				}
				else if (UseSimpleStackContentForElement(element))
				{
					page = new SimpleStackContent(
						element,
						isModal,
						pageAnimation
					);
				}
				else
				{
					page = new SimpleScrollStackContent(
						element,
						isModal,
						pageAnimation
					);
				}
			}
			// A view is tracked when either title is set, except for tab menu elements. The
			// element title wins whenever it is non-null: with Title "" and title "News", ?? keeps
			// "" and the tracked name is empty.
			if (!string.IsNullOrEmpty(element?.Title) || !string.IsNullOrEmpty(title))
			{
				var tabsMenu = false;
				if (element != null && element.Tags != null && element.Tags.Any(t => t == "menu.tabs"))
				{
					tabsMenu = true;
				}
				if (!tabsMenu)
				{
					UiHelper.TrackAnalyticsView((element?.Title ?? title) ?? "");
				}
			}

			return page;
		}

		/// <summary>
		/// Empty, Menu, Parameters and Demo entries get fixed pages, with Menu reusing the shared
		/// menu page. Any other kind is resolved from the menu's current selection.
		/// </summary>
		public static Page CreatePageExtendedElement(DetailEntry detailEntry, PageAnimationType pageAnimation)
		{
			string title = null;
			Page page;

			if (detailEntry != null)
			{
				switch (detailEntry.Kind)
				{
					case DetailEntryKind.Empty:
						title = "Empty";
						page = new EmptyPage();
						break;
					case DetailEntryKind.Menu:
						title = GlobalResources.Menu;
						page = NavigationState.MenuPage;
						break;
					case DetailEntryKind.Parameters:
						title = Specific.Ui.SpecificUiConstants.ParametersLabelUppercase ? GlobalResources.ParametersUppercase : GlobalResources.Parameters;
						page = new ParametersPage(pageAnimation);
						break;
					case DetailEntryKind.Demo:
						title = GlobalResources.Demo;
						page = new Specific.Ui.DemoPage(pageAnimation);
						break;
					default:
						// The page comes from the current menu selection's position within the
						// filtered pages, not from the entry itself; ElementAt throws if that
						// position is past the end.
						var page2 = LogicState.CurrentDataContent.FilteredPages.ElementAt(NavigationState.MenuSelection.CurrentMenuEntrySelected.Position);
						// A null PageType fails every comparison here, so each .Value call below
						// only runs on a value. Unmatched or null types give an EmptyPage.
						if (page2.PageType == PageType.Normal && page2.Element != null)
						{
							// Position -1 means the whole element; 0 or above picks that child, so
							// Position 2 builds the third child. forcePage is true, so internal
							// links still yield a page.
							if (detailEntry.Position > -1)
							{
								page = CreatePageElement(null, page2.PageType.Value, page2.Element.Childs[detailEntry.Position], null, false, true, pageAnimation);
							}
							else
							{
								page = CreatePageElement(null, page2.PageType.Value, page2.Element, null, false, true, pageAnimation);
							}
						}
						else if (page2.PageType == PageType.News)
						{
							page = CreatePageElement(page2, page2.PageType.Value, page2.Element, page2.News, false, true, pageAnimation);
						}
						else if (page2.PageType == PageType.Favorites)
						{
							page = CreatePageElement(null, page2.PageType.Value, page2.Element, null, false, true, pageAnimation);
						}
						else if (page2.PageType == PageType.CreateNotification || page2.PageType == PageType.NotificationCategories)
						{
							page = CreatePageElement(null, page2.PageType.Value, page2.Element, null, false, true, pageAnimation);
						}
						else
						{
							page = new EmptyPage();
						}
						// On iOS, for a carousel entry that targets one child, an Html child makes
						// the stack's first child fill the height. With more than one carousel
						// child, the top padding grows by 20, so Top 10 becomes 30.
						if (page2.Element != null && page2.Element.ElementType == ElementType.Carousel && detailEntry.Position > -1 && Device.RuntimePlatform == Device.iOS)
						{
							if (page2.Element.Childs[detailEntry.Position].ElementType == ElementType.Html)
							{
								if (page is SimpleStackContent simpleStackContent)
								{
									(simpleStackContent).StackLayout.Children[0].VerticalOptions = LayoutOptions.FillAndExpand;
								}
								if (page is SimpleScrollStackContent simpleScrollStackContent)
								{
									(simpleScrollStackContent).StackLayout.Children[0].VerticalOptions = LayoutOptions.FillAndExpand;
								}

							}
							if (page2.Element.Childs.Count() > 1)
							{
								if (page is SimpleScrollStackContent simpleScrollStackContent)
								{
									simpleScrollStackContent.StackLayout.Padding = new Thickness(simpleScrollStackContent.StackLayout.Padding.Left, simpleScrollStackContent.StackLayout.Padding.Top + 20f, simpleScrollStackContent.StackLayout.Padding.Right, simpleScrollStackContent.StackLayout.Padding.Bottom);
								}
								else if (page is SimpleStackContent simpleStackContent)
								{
									simpleStackContent.StackLayout.Padding = new Thickness(simpleStackContent.StackLayout.Padding.Left, simpleStackContent.StackLayout.Padding.Top + 20f, simpleStackContent.StackLayout.Padding.Right, simpleStackContent.StackLayout.Padding.Bottom);
								}
							}
						}
						title = detailEntry.Title;
						break;
				}
			}
			else
			{
				title = "Empty";
				page = new EmptyPage();
			}

			// Recorded as "Menu > " plus the entry title, falling back to the kind's title; a null
			// entry gives "Menu > Empty".
			if (!string.IsNullOrEmpty(title))
			{
				UiHelper.TrackAnalyticsView("Menu > "+(detailEntry?.Title ?? title));
			}

			return page;
		}

		/// <summary>
		/// True selects SimpleStackContent over SimpleScrollStackContent. That holds for a
		/// fill-height tile and for Url, BarcodeReader and Map, and on Android also for List,
		/// EventsList and GeolocationList. A List element on iOS therefore gets false and a
		/// scrolling stack, and a null element or missing type also gives false.
		/// </summary>
		private static bool UseSimpleStackContentForElement(DataContentPageElement element)
		{
			if (element == null || (!element.ElementType.HasValue))
			{
				return false;
			}
			if (element.ElementType == ElementType.Tile && element.DesignStylePageSafe().Tile.FillHeight)
			{
				return true;
			}

			IList<ElementType> simpleElements = new List<ElementType>()
			{
				ElementType.Url,
				ElementType.BarcodeReader,
				ElementType.Map
			};

			if (Device.RuntimePlatform == Device.Android)
			{
				simpleElements.Add(ElementType.List);
				simpleElements.Add(ElementType.EventsList);
				simpleElements.Add(ElementType.GeolocationList);
			}

			return simpleElements.Contains(element.ElementType.Value);
		}
	}
}
