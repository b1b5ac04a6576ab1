/*
 * Holds app-wide navigation objects in static properties: the navigation page, the flyout menu,
 * the current carousel page and one menu selection.
 */
using Microsoft.Maui.Controls.Platform;
using MobileApp.Logic;
using MobileApp.Logic.Services;
using Application = Microsoft.Maui.Controls.Application;
using UiHelper = MobileApp.Ui.Helpers.UiHelper;

namespace MobileApp.Ui.Navigation;

public static class NavigationState
{
    private static MenuSelection menuSelection;
    public static Page           CurrentCarouselPage { get; set; }

    public static MenuSelection MenuSelection
    {
        get
        {
            // Created on first access, so callers never get null and all share the same instance.
            if (menuSelection == null)
            {
                menuSelection = new MenuSelection();
            }

            return menuSelection;
        }
    }

    public static NavigationPage NavigationPage { get; set; }

    public static NavigationMenu NavigationMenu { get; set; }

    public static void LanguageChanged()
    {
    }
}
