/*
 * Backs the home-screen tiles. It wires named Tile controls on a page to navigation commands,
 * holds the outage banner's text and visibility, and fetches the incident count that drives the
 * Incidents tile's label and colours. Setters raise property-changed notifications so bound views
 * refresh, and the constructor resolves the outage service once from DependencyService.
 * WireUpCommonTileCommands needs the page's named tiles to already exist, because each tile is
 * found by name.
 */
using MobileApp.Shared.Controllers;
using MobileApp.Shared.CustomControls;
using MobileApp.Shared.Extensions;
using MobileApp.Shared.Services;
using MobileApp.Shared.Views;
using System;
using Xamarin.Forms;

namespace MobileApp.Shared.ViewModels
{
    public class TileViewModel : BaseViewModel
    {
        internal IServiceOutageService _ServiceOutageService;

        public int IncidentCount { get; set; } = 0;

        public TileViewModel()
        {
            _ServiceOutageService = DependencyService.Get<IServiceOutageService>();
        }

        // Tile visibilities
        private string _outagesContext;

        private bool _outagesBannerVisible;

        public bool OutagesBannerVisible
        {
            get => _outagesBannerVisible;
            set
            {
                _outagesBannerVisible = value;
                // OutagesBannerNotVisible is derived from the same field and has no setter, so its
                // change must be announced here as well.
                OnPropertyChanged(nameof(OutagesBannerVisible));
                OnPropertyChanged(nameof(OutagesBannerNotVisible));
            }
        }

        public bool OutagesBannerNotVisible
        {
            get => !_outagesBannerVisible;
        }

        public string OutagesContext
        {
            get => _outagesContext;
            set
            {
                _outagesContext = value;
                OnPropertyChanged(nameof(OutagesContext));
            }
        }

        // Wire up the commands on click events
        public void WireUpCommonTileCommands(Page page)
        {
            // Each lambda captures page, so a command navigates from the page it was wired on.
            WireUpTileToCommand(page, "ReportALeak", "report_a_leak2.png", () => ReportALeak(page));
            WireUpTileToCommand(page, "ContactUs", "contact_us.png", () => ContactUs(page));
            WireUpTileToCommand(page, "HelpAndAdvice", "help_advice.png", () => HelpAndAdvice(page));
            WireUpTileToCommand(page, "Incidents", "no_incidents.png", () => Incidents(page));
        }

        private void WireUpTileToCommand(Page page, string tileName, string image, Action commandMethod)
        {
            // The page must declare a Tile under this exact name, or setting Image below fails.
            var t = page.FindByName<Tile>(tileName);
            t.Image = image;
            // A null action produces a null command, which leaves the tile with no tap action.
            t.Command = commandMethod != null ? new Command(commandMethod) : null;
        }

        internal async void SetIncidentCount()
        {
            int count;

            try
            {
                count = await IncidentController.GetIncidentCount();
            }
            catch (Exception)
            {
                // Any failure in fetching is treated as zero incidents, so an error shows the
                // plain "Incidents" label and default colours.
                count = 0;
            }

            // Notifications fire only when the count actually changes, and they cover every
            // property derived from it.
            if (count != IncidentCount)
            {
                this.IncidentCount = count;
                OnPropertyChanged(nameof(IncidentCount));
                OnPropertyChanged(nameof(IncidentText));
                OnPropertyChanged(nameof(IncidentTileEdgeHighlightColor));
                OnPropertyChanged(nameof(IncidentTileLabelBackgroundColor));
                OnPropertyChanged(nameof(IncidentTileTextColor));
            }
        }

        private async void ReportALeak(object sender)
        {
            Device.OpenUri(new Uri(Settings.Common.ReportALeakUri));
        }

        /// <summary>
        /// Sender is the page passed in during wiring, and it must be a ContentPage or this cast
        /// throws.
        /// </summary>
        private async void ContactUs(object sender)
        {
            await ((ContentPage)sender).Navigation.PushAsync(new ContactUs());
        }

        private async void HelpAndAdvice(object sender)
        {
            await ((ContentPage)sender).Navigation.PushAsync(new HelpAndAdvice());
        }

        private async void HelpAndAdviceExternal(object sender)
        {
            await ((ContentPage)sender).Navigation.PushAsync(new FullPageBrowser(FullPageBrowserViewType.HelpAndAdvice));
        }

        private async void Incidents(object sender)
        {
            await ((ContentPage)sender).Navigation.PushAsync(new Incidents());
        }

        public string IncidentText
        {
            get
            {
                // For example, 0 gives "Incidents", 1 gives "1 Incident" and 3 gives "3
                // Incidents". A negative count also falls through to the default branch.
                switch (IncidentCount)
                {
                    case 0:
                        return "Incidents";

                    case 1:
                        return "1 Incident";

                    default:
                        return $"{IncidentCount} Incidents";
                }
            }
        }

        public Color IncidentTileTextColor
        {
            get =>
                IncidentCount > 0
                        ? Color.FromHex(Colours.DefaultTileText)
                        : Color.FromHex(Colours.DefaultTileText);
        }

        public Color IncidentTileEdgeHighlightColor
        {
            // Any positive count switches the edge highlight to the warning colour, while zero
            // keeps the default highlight.
            get =>
                IncidentCount > 0
                    ? Color.FromHex(Colours.Warning)
                    : Color.FromHex(Colours.DefaultTileHighlight);
        }

        public Color IncidentTileLabelBackgroundColor
        {
            // The label background follows the same rule: warning colour for one or more
            // incidents, and the default tile background otherwise.
            get =>
                IncidentCount > 0
                    ? Color.FromHex(Colours.Warning)
                    : Color.FromHex(Colours.DefaultTileBackground);
        }
    }
}
