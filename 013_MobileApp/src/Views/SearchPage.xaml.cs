/*
 * Defines a search page whose content comes entirely from its XAML; the code-behind only runs
 * InitializeComponent.
 */
using System.Net.Http;
using MobileApp.Helpers;
using MobileApp.ViewModels;
using NV.Xamarin.Forms.Controls;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MobileApp.Views
{
    public partial class SearchPage : ContentPage
    {
        public SearchPage()
        {
            InitializeComponent();
        }
    }
}
