/*
 * Declares a compiled-XAML page pair: a base class that ties BaseContentPage to BaseViewModel
 * through a parameterless constructor, and a page class that derives from it and adds no members
 * of its own.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.AndroidSpecific;
using MobileApp.Resx;
using Models = ValtaTra.Engage.Models;


namespace MobileApp
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class UpdateAccountDetailsPageXaml : BaseContentPage<BaseViewModel>
    {
        #region < Constructor >

        public UpdateAccountDetailsPageXaml() : base () {
        }

        #endregion
    }

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class UpdateAccountDetailsPage : UpdateAccountDetailsPageXaml 
    {
    }
}
