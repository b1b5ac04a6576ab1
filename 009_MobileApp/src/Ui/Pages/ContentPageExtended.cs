/*
 * Builds a base content page that applies a page design style to its content, background and title
 * bar, fills toolbar items through MenuSelection, and routes lifecycle events into overridable
 * hooks. The constructors resolve the design style and call ConstructorCommon, which sets the back
 * title, fills toolbars, applies any brightness tag and binds a title label to Title. When the
 * parent becomes null, OnParentSet calls PageDestroyed, which restores the saved brightness and
 * then runs PageDestroyedHook to reactivate the page now on top. The displayBrightnessToRestore
 * field and the two destruction flags carry state across these calls.
 */
global using System;
global using System.Collections.Generic;
global using System.Diagnostics;
global using System.Threading.Tasks;
global using MobileApp.Common.Enums;
using System.Linq;
using MobileApp.Common.ApiContainer;
using MobileApp.Logic;
using MobileApp.Specific.Ui;
using MobileApp.Ui.Elements;
using MobileApp.Ui.Helpers;
using MobileApp.Ui.Navigation;
using MobileApp.Ui.Navigation.Events;

namespace MobileApp.Ui.Pages;

/// <summary>
/// This is ContentPage extended for some common function
/// </summary>
public class ContentPageExtended : ContentPage, IPageCommon
{
	/// <summary>
	/// Design style read by the Content setter and the title label; set once in either constructor.
	/// </summary>
	private DesignStylePage designStylePage;

	/// <summary>
	/// Set on the first null parent so that later null-parent notifications return early from
	/// OnParentSet.
	/// </summary>
	private bool isDestroyed = false;
	/// <summary>
	/// Lets the body of PageDestroyedHook run at most once, even if PageDestroyed is called again.
	/// </summary>
	private bool isPageDestroyedHookAlreadyInvoked;

	/// <summary>
	/// Returns true when the custom back action may pop the page.
	/// </summary>
	public delegate bool PopAllowed();

	/// <summary>
	/// One-cell grid holding TitleLabel; unbound and dropped in PageDestroyedHook.
	/// </summary>
	private Grid titleView;

	#region Properties

	public DataContentPageElement PageElement { get; private set; }

	public bool SupportLandscape { get; set; }

	public bool ForceLandscape { get; set; }

	public Label TitleLabel { get; private set; }

	public bool IsMenuDetailPage { get; set; }

	/// <summary>
	/// Declared with new, so it hides base.Content: only assignments made through a
	/// ContentPageExtended reference get this wrapping, while a ContentPage reference writes
	/// base.Content directly.
	/// </summary>
	public new View Content
	{
		get
		{
			return base.Content;
		}

		set
		{
			// With a background image enabled, the value is wrapped in a one-cell grid above a
			// faint centred image; otherwise the page background color is taken from the style and
			// the value is set directly.
			if (designStylePage?.Background?.ImageEnabled ?? false)
			{
				var resultGrid = new Grid()
				{
					VerticalOptions = LayoutOptions.Fill,
					HorizontalOptions = LayoutOptions.Fill,
					Padding = 0,
					BackgroundColor = Colors.Transparent,
					ColumnDefinitions =
					{
						new ColumnDefinition
						{
							Width = new GridLength(1,GridUnitType.Star)
						}
					},
					RowDefinitions =
					{
						new RowDefinition
						{
							Height = new GridLength(1,GridUnitType.Star)
						}
					}

				};
				
				

				//add image to background FIRST!
				resultGrid.Add(new Microsoft.Maui.Controls.Image 
				{
					Margin = 0,
					Source="initialpageicon",
					Aspect=Aspect.AspectFit,
					WidthRequest=200,
					HeightRequest=200,
					VerticalOptions=LayoutOptions.Center,
					HorizontalOptions=LayoutOptions.Center,
					Opacity=0.2
				});
				if (value != null)
				{
					value.BackgroundColor = Colors.Transparent; //empty grid so that transparent color can leak through
				}
				// Both children share the single cell, so the value added after the image draws on
				// top of it.
				resultGrid.Add(value);

				base.Content = resultGrid;
            }
            else
            {
				// The style stores the color as a hex string, which is converted here.
				BackgroundColor = DesignStyleHelper.ConvertFromHex(designStylePage?.Background.BackgroundColor);
				base.Content = value;
            }
		}
	}

	private bool enableBackButtonOverride;

	public bool EnableBackButtonOverride
	{
		get
		{
			return enableBackButtonOverride;
		}
		set
		{
			enableBackButtonOverride = value;
			// Only true installs a Shell back behavior; setting false afterwards does not remove
			// one that was already installed.
			if (enableBackButtonOverride)
			{
				Shell.SetBackButtonBehavior(this, new BackButtonBehavior
				{
					Command = new Command(
					  () =>
					  {
						  // The delegate decides the outcome: true pops this page from
						  // NavigationLocal, false keeps the page open.
						  if (CustomBackButtonAction())
						  {
							  NavigationLocal?.PopAsync();
						  }
					  })
				});
			}
		}
	}

	public PopAllowed CustomBackButtonAction { get; set; }

	/// <summary>
	/// Brightness from before this page changed it; null means there is nothing to restore.
	/// </summary>
	private float? displayBrightnessToRestore;

	/// <summary>
	/// Used for the custom back pop and in PageDestroyedHook; ChangeNavigation can replace it.
	/// </summary>
	protected INavigation NavigationLocal { get; private set; }

	#endregion

	#region Construction and destruction

	public virtual bool IsPageBusy() => false;

	protected void ChangeNavigation(INavigation navigation) => NavigationLocal = navigation;

	public ContentPageExtended(INavigation navigation, DesignStylePage designStylePage)
	{
		NavigationLocal = navigation;
		this.designStylePage = designStylePage;

		ConstructorCommon();
	}

	/// <summary>
	/// Uses the element's own design style, or the current data content's default page style when
	/// no element is given.
	/// </summary>
	public ContentPageExtended(INavigation navigation, DataContentPageElement pageElement)
	{
		NavigationLocal = navigation;
		PageElement = pageElement;

        if (pageElement != null)
        {
			designStylePage = pageElement.DesignStylePageSafe();
        }
        else
        {
			designStylePage = LogicState.CurrentDataContent.DesignStyleSafe().PageDefault;
		}

		ConstructorCommon();
	}

	/// <summary>
	/// Called after PageElement and designStylePage are assigned, because DisplayToolbars, the
	/// brightness step and the title label all read them.
	/// </summary>
	private void ConstructorCommon()
	{
		SetDefaultBackButtonTitle();

		DisplayToolbars(NavigationLocal);

		ManagePageSpecialBehavioursAfterOpen();

		titleView = new Grid()
		{
			ColumnDefinitions =
			{
				new ColumnDefinition
				{
					 Width = new GridLength(1,GridUnitType.Star)
				}
			},
			RowDefinitions =
			{
				new RowDefinition
				{
					Height =new GridLength(1,GridUnitType.Star)
				}
			},
			Padding = 0,
			Margin = 0
		};

		TitleLabel = new Label()
		{
			Padding = 0,
			FontSize = 20,
			BackgroundColor = DesignStyleHelper.ConvertFromHex(designStylePage.Bar.BackgroundColor),
			TextColor = DesignStyleHelper.ConvertFromHex(designStylePage.Bar.TextColor),
			VerticalTextAlignment = TextAlignment.Center,
			VerticalOptions = LayoutOptions.Center,
			MaxLines = 1
		};

		UiHelper.ApplyFontFamily(TitleLabel, designStylePage.Bar.StatusBarFont);

		titleView.Add(TitleLabel);
		// BindingContext is the page, so the label follows every change of Title.
		TitleLabel.SetBinding(Label.TextProperty, "Title");
		titleView.BindingContext = this;
		Shell.SetTitleView(this, titleView);

		// At construction this applies only on Android; OnAppearing repeats it on every platform
		// for pages other than MenuMainDetail.
		if (NavigationState.NavigationMenu != null && LogicHelper.IsCurrentPlatformAndroid)
		{
			//this layout doesnt support Navigation bars
			UiHelper.SetHasNavigationBarSafe(this, false);
		}
	}
	#endregion

	#region Page Activation and Deactivation

	protected override void OnAppearing()
	{
		base.OnAppearing();

		if (NavigationState.NavigationMenu != null && !(this is MenuMainDetail))
		{
			//this layout doesnt support Navigation bars
			UiHelper.SetHasNavigationBarSafe(this, false);
		}

		// Keyboard visibility is turned on only for URL pages and turned off for every other page.
		if (PageElement?.ElementType == ElementType.Url)
		{
			//enables keyboard visibility - to fix devices with more softkeyboard
			(Microsoft.Maui.Controls.Application.Current as App).EnableKeyboardVisibility(true);
		}
		else
		{
			(Application.Current as App).EnableKeyboardVisibility(false); //to be sure
		}
	}

	protected void ManagePageSpecialBehavioursAfterOpen()
	{
		var pageElement = PageElement;
		if (pageElement != null)
		{

			if (pageElement.Tags != null)
			{
				// A tag such as "displaybrightness.50" splits on '.' into "displaybrightness" and
				// "50"; 50 is parsed and set as 50 / 100 = 0.5. Only the first matching tag is
				// used, and a tag whose value fails to parse changes nothing.
				var tagsDisplayBrightness = pageElement.Tags.Where(t => t.StartsWith("displaybrightness."));
				if (tagsDisplayBrightness.Any())
				{
					var deviceHook = DependencyService.Get<PlatformsHooks.IDeviceHook>();
					if (deviceHook != null)
					{
						string valueBrightnessString = tagsDisplayBrightness.FirstOrDefault().Split(new char[] { '.' }, StringSplitOptions.RemoveEmptyEntries)[1];
						if (float.TryParse(valueBrightnessString, out var valueBrightness))
						{
							// The brightness is saved before it is changed so that
							// ManagePageSpecialBehavioursAfterClose can put it back. This also
							// runs again from PageActivatedAfterChildPop, so only the value saved
							// the first time is kept.
							displayBrightnessToRestore ??= deviceHook.GetScreenBrightness();
							deviceHook.SetScreenBrightness(valueBrightness / 100f);
						}
					}
				}
			}
		}
	}


	protected void ManagePageSpecialBehavioursAfterClose()
	{
		// Restores only when a value was saved in ManagePageSpecialBehavioursAfterOpen.
		if (displayBrightnessToRestore != null)
		{
			var deviceHook = DependencyService.Get<PlatformsHooks.IDeviceHook>();
			if (deviceHook != null)
			{
				deviceHook.SetScreenBrightness((float)displayBrightnessToRestore);
			}
		}
	}

	/// <summary>
	/// Display appropriate toolbar items for current content page
	/// </summary>
	protected void DisplayToolbars(INavigation navigation, bool afterChildPop = false)
	{
		// Toolbars are cleared first, then the demo item and, when a page element exists, its
		// element-specific items are added, so repeated calls do not stack duplicates.
		var page = MenuSelection.PageForToolbarItems(navigation, this);
		MenuSelection.ClearToolBars(navigation, page);
		MenuSelection.AddDemoToolBarItem(navigation, page);
		if (PageElement != null)
		{
			MenuSelection.AddNecessaryToolBarItem(navigation, this, PageElement, afterChildPop);
		}
	}

	public static void RemoveToolBarItem(Page page, string toolBarItemName)
	{
		if (page != null)
		{
			// Removes only the first item whose Text matches, then stops.
			for (int i = 0; i < page.ToolbarItems.Count; i++)  //remove the same item if already present
			{
				if (page.ToolbarItems[i].Text == toolBarItemName)
				{
					page.ToolbarItems.RemoveAt(i);
					break;
				}
			}
		}
	}
    #endregion

	#region Others

	private void SetDefaultBackButtonTitle()
	{
		if (SpecificUiConstants.CustomBackButtonText != null)
		{
			NavigationPage.SetBackButtonTitle(this, SpecificUiConstants.CustomBackButtonText);
		}
	}
	#endregion

	#region Page activation, deactivation, destruction hooks

	/// <summary>
	/// Reappear the same page again, when menu item is selected
	/// </summary>
	public virtual void ContentPageActivatedAgain(INavigation navigation, bool menuReselected)
	{
		// Refreshes toolbar items and resets keyboard visibility by the same rule as OnAppearing,
		// without touching brightness.
		MenuSelection.RefreshToolBarItems(navigation, this);

		if (PageElement?.ElementType == ElementType.Url)
		{
			//enables keyboard visibility - to fix devices with more softkeyboard
			(Microsoft.Maui.Controls.Application.Current as App).EnableKeyboardVisibility(true);
		}
		else
		{
			(Application.Current as App).EnableKeyboardVisibility(false); //to be sure
		}
	}

	/// <summary>
	/// When new page with detailpage opens, the old one is hidden, but doesnt destroyed
	/// </summary>
	public virtual void ContentPageHidden(INavigation navigation)
	{
		// do nothing here
	}

	/// <summary>
	/// Page activation after one child page is closed
	/// </summary>
	public virtual void PageActivatedAfterChildPop(INavigation navigation)
	{
		// Passes afterChildPop as true and reapplies the brightness tag; the ??= keeps the
		// brightness saved the first time.
		DisplayToolbars(navigation, true);
		ManagePageSpecialBehavioursAfterOpen();
	}

	/// <summary>
	/// When backbutton is pressed, this opnions new page and these toolbar items should be claimed
	/// </summary>
	/// <param name="navigation"></param>
	public virtual void DisplayPageToolBarItems(INavigation navigation)
	{
		DisplayToolbars(navigation);
	}


	/// <summary>
	/// On appearing
	/// </summary>
	public void Appeared()
	{
		// Defaults to OnAppearing through AppearedHook; subclasses override the hook to change
		// this.
		AppearedHook();
	}

	protected virtual void AppearedHook()
	{
		OnAppearing();
	}

	public void AddNecessaryToolBarItemCustom(Page page)
	{
		AddNecessaryToolBarItemCustom(page, PageElement);
	}

	/// <summary>
	/// Custom menu item action 
	/// </summary>
	public void AddNecessaryToolBarItemCustom(Page page, DataContentPageElement dataContentPageElement)
	{
		// Empty by default; subclasses add their own toolbar items in the hook.
		AddNecessaryToolBarItemCustomHook(page, dataContentPageElement);
	}

	protected virtual void AddNecessaryToolBarItemCustomHook(Page page, DataContentPageElement dataContentPageElement)
	{
	}


	#endregion
	#region Page Destruction

	public void PageDestroyed()
	{
		// Brightness is restored before the hook runs, so subclass cleanup sees the original
		// brightness.
		ManagePageSpecialBehavioursAfterClose();
		PageDestroyedHook();
	}

	/// <summary>
	/// Page destroyed
	/// </summary>
	protected override void OnParentSet()
	{
		// Only the first null-parent notification reaches base.OnParentSet and PageDestroyed;
		// later ones return early, while non-null parents always pass through.
		if (this.Parent is null)
		{
			if (isDestroyed)
			{
				return;
			}
			else
			{
				isDestroyed = true;
			}
		}

		base.OnParentSet();

		if (this.Parent is null)
		{
			PageDestroyed();
		}
	}

	protected virtual void PageDestroyedHook()
	{
		if (isPageDestroyedHookAlreadyInvoked)
		{
			return;
		}
		isPageDestroyedHookAlreadyInvoked = true;

		var navigation = NavigationLocal;
		if (navigation != null)
		{

			// The last page on the stack is handed to MenuSelection, which picks the page actually
			// on top; that page gets PageActivatedAfterChildPop because the normal activation
			// after a pop is not relied upon.
			var lastPageLast = NavigationHelper.NavigationStackSafeLast(navigation);
			var lastPageLastContentExtended = lastPageLast as ContentPageExtended;

			{
				//problem with navigation workflow - it seems page activated after child pop is not invoked correctly
				var selectedPage = MenuSelection.ActualTopPage(navigation, lastPageLastContentExtended);
				if (selectedPage is ContentPageExtended)
				{
					var selectedContentPageExtended = selectedPage as ContentPageExtended;
					selectedContentPageExtended.PageActivatedAfterChildPop(navigation);
					if (NavigationState.NavigationMenu != null)
					{
						//this layout doesnt support Navigation bars
						UiHelper.SetHasNavigationBarSafe(selectedContentPageExtended, false);
					}
				}
			}
			// Hides the navigation bar on this page as well whenever a navigation menu exists.
			if (NavigationState.NavigationMenu != null)
			{
				//this layout doesnt support Navigation bars
				UiHelper.SetHasNavigationBarSafe(this, false);
			}
		}

		// Clearing the binding context stops the title label from holding a reference to this
		// page.
		if (titleView != null)
		{
			titleView.BindingContext = null;
		}
		titleView = null;
	}
	#endregion
	#region Back button

	/// <summary>
	/// Android back button pressed
	/// </summary>
	public virtual bool BackButtonPressed(bool defaultResult)
	{
		// Returns whatever BackButtonPressedHook returns, which by default is the given
		// defaultResult.
		return BackButtonPressedHook(defaultResult);
	}

	protected virtual bool BackButtonPressedHook(bool defaultResult)
	{
		return defaultResult;
	}
	#endregion

	#region Other functions

	/// <summary>
	/// Recurses into an ItemsView only through items that are themselves Views, calling
	/// ParentDisposed on each cleanable view it reaches.
	/// </summary>
	protected static void CleanElementsAfterParentDispose(View view)
	{
		if (view == null)
		{
			return;
		}

		if (view is IElementCleanable)
		{
			(view as IElementCleanable).ParentDisposed();
		}

		if (view is ItemsView)
		{
			var itemsView = view as ItemsView;
			if (itemsView.ItemsSource == null)
			{
				return;
			}
			foreach (var item in itemsView.ItemsSource)
			{
				if (item is View)
				{
					var itemView = item as View;
					CleanElementsAfterParentDispose(itemView);
				}
			}
		}
	}

	protected void DisableMenuGesture()
	{
		// Sends a LockUnlockMenu message with Parameter true through the default weak-reference
		// messenger; EnableMenuGesture sends false.
		var eventLockUnlock = new InternalEvent
		{
			Parameter = true,
			Message = "LockUnlockMenu"
		};
		CommunityToolkit.Mvvm.Messaging.WeakReferenceMessenger.Default.Send(eventLockUnlock);
	}

	protected void EnableMenuGesture()
	{
		var eventLockUnlock = new InternalEvent
		{
			Parameter = false,
			Message = "LockUnlockMenu"
		};
		CommunityToolkit.Mvvm.Messaging.WeakReferenceMessenger.Default.Send(eventLockUnlock);
	}
	#endregion


}
