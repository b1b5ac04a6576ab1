/*
 * Plain data holder that pairs a title with a period, given both as an index and a name, and a
 * mark result stored as text.
 */
using Plugin.Connectivity;
using Plugin.Media;
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using System.Net.Http;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace MobileApp.Views
{
    public class ItogTabelContent
    {
        public string Title { get; set; }
        public int PeriodIndex { get; set; }
        public string PeriodName { get; set; }
        public string MarkResult { get; set; }
    }
}
