/*
 * An empty subclass of ContentPageExtended that passes the navigation and content element to the
 * base constructor unchanged.
 */
using MobileApp.Common.ApiContainer;
using MobileApp.Logic;
using MobileApp.Logic.Helpers;
using MobileApp.Ui.Defaults;
using MobileApp.Ui.Helpers;

namespace MobileApp.Ui.Pages;

public class EmptyContentPageExtended : ContentPageExtended
{
    public EmptyContentPageExtended(INavigation navigation, DataContentPageElement contentElement) : base(navigation, contentElement)
    {
    }
}
