/*
 * Code-behind for a Xamarin.Forms page whose layout comes from compiled XAML, adding no behavior.
 */
using Application.MobileApp.DTOs;
using MobileApp.FolderViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MobileApp.FolderViews
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FolderPage : ContentPage
    {
        public FolderPage()
        {
            // Builds the XAML-declared controls; without this call the page renders empty.
            InitializeComponent();
        }
    }
}
