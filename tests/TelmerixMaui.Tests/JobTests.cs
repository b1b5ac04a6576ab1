/*
 * Runs each TEL job end to end through Phone.Use, which starts the app and returns the screen's
 * printed text. It checks that text and the lines ContentServer logged. Most asserts slice the
 * screen text at an echoed command such as "> wait 2500", so a check sees only the output before
 * or after a given step. Server line counts are read before and after a use, so traffic from
 * earlier tests in the shared log does not matter. With sameDevice the previous device folder is
 * kept, so saved content carries over.
 */
using System;
using System.Linq;
using Telmerix.Tests;
using Xunit;

namespace TelmerixMaui.Tests
{
    /// <summary>
    /// Each TEL job that the MAUI generation's pages offer, as a user does it from the app's first page on the phone,
    /// against the stand-in servers.
    /// </summary>
    public class JobTests
    {
        /// <summary>
        /// Number of logged server lines containing the fragment; tests take it before and after a
        /// use so only their own requests count.
        /// </summary>
        static int Count(string part) => ContentServer.Lines.Count(l => l.Contains(part));

        [Fact]
        public void TEL_1_StartLoadsTheContentAndAfterwardsOnlyChecksItsHash()
        {
            // Content requests for app 75 sent so far, in any language.
            int sent = Count("[content] app 75 (");

            var first = Phone.Use("tap 1");
            // Same device: the content and hash saved by the first use are still there.
            var second = Phone.Use("tap 1", sameDevice: true);

            Assert.Contains("- Wine festival on the Planta", first);
            Assert.Contains("- Discover", first);
            Assert.Contains("- Discover", second);
            // The second start found the same hash and took the content it had saved (in the language it was loaded in).
            Assert.Equal(sent + 1, Count("[content] app 75 ("));
        }

        [Fact]
        public void TEL_2_ListPagesAndTheirElementsOpen()
        {
            var screen = Phone.Use(Phone.Open("Discover") + "tap Museum\nwait 1500\nback\ntap Highlights\nwait 1500");

            Assert.Contains("- Tourbillon castle", screen);
            Assert.Contains("Paintings of the Valais", screen);
            Assert.Contains("(Vineyards)", screen);
        }

        [Fact]
        public void TEL_3_MapShowsItsPointsAndFindsTheAddressOfOne()
        {
            var screen = Phone.Use(Phone.Open("Map"));

            // The tourist office has an address only: the device's address list places it.
            Assert.Contains("map: Place de la Planta (46.2331, 7.3597); Château de Valère (46.2353, 7.3625); Tourist office (46.2276, 7.3591)", screen);
        }

        // A map whose route has no points (the content saved on the device holds none) waits for them only as long as
        // a call may take, then shows its points without the route.
        [Fact]
        public void TEL_3_MapWhoseRouteHasNoPointsStillOpens()
        {
            // A first use on a new device saves the content as datacontent.json under the device
            // home; the next lines edit that file in place.
            Phone.Use("tap 1");
            var saved = System.IO.Path.Combine(Environment.GetEnvironmentVariable("FORMSDEVICE_HOME"), "TelmerixMaui", "files", "datacontent.json");
            var content = Newtonsoft.Json.Linq.JObject.Parse(System.IO.File.ReadAllText(saved));
            // The rme entry is replaced by an empty object before the second use on the same
            // device loads the saved content.
            content["rme"] = new Newtonsoft.Json.Linq.JObject();
            System.IO.File.WriteAllText(saved, content.ToString(Newtonsoft.Json.Formatting.None));

            var screen = Phone.Use(Phone.Open("Map") + "wait 21000", sameDevice: true);

            // Only output after the long wait is searched, so the points must be shown once the
            // map stops waiting for the route.
            Assert.Contains("map: Place de la Planta (46.2331, 7.3597)", screen.Substring(screen.LastIndexOf("> wait 21000", StringComparison.Ordinal)));
        }

        [Fact]
        public void TEL_4_WalkOpensThePlaceTheDeviceComesNear()
        {
            // The first fix is far from every point; the second has the coordinates the map lists
            // for Château de Valère.
            var screen = Phone.Use(Phone.Open("Old town walk") + "answer Allow\nlocate 46.2000 7.3000\nwait 4000\nlocate 46.2353 7.3625\nwait 7000");
            var near = screen.IndexOf("> locate 46.2353", StringComparison.Ordinal);

            Assert.Contains("Allow TelmerixMaui to use LocationWhenInUse?", screen);
            // Before the near fix nothing may have opened the place's page.
            Assert.DoesNotContain("== Château de Valère", screen.Substring(0, near));
            Assert.Contains("The basilica on the hill of Valère.", screen.Substring(near));
        }

        [Fact]
        public void TEL_6_AudioGuidePlaysTheDownloadedSound()
        {
            var screen = Phone.Use(Phone.Open("Audio guide") + "tap play\nwait 2500");

            Assert.Contains("(pause)", screen.Substring(screen.LastIndexOf("> wait 2500", StringComparison.Ordinal)));
        }

        [Fact]
        public void TEL_7_ContactFormReachesTheReceiverChosen()
        {
            Phone.Use(Phone.Open("Contact us") + "pick 2 Roadworks\ntype 4 The lamp on Rue du Rhône is broken\ntype 6 Muller\ntype 7 Ana\ntype 9 ana@example.org\ntap Send\nwait 2000");

            // Waits for the logged mail line to the receiver chosen by Roadworks, then checks the
            // sender and body it carries.
            Assert.Contains("Ana Muller <ana@example.org>: The lamp on Rue du Rhône is broken", ContentServer.WaitForLine("[mail] To roads@sion.example"));
        }

        [Fact]
        public void TEL_8_ScannerReadsATicketOnceTheCameraIsAllowed()
        {
            var screen = Phone.Use(Phone.Open("Scanner") + $"answer Allow\nwait 500\nanswer {System.IO.Path.Combine(AppContext.BaseDirectory, "ticket.png")}\nwait 3000");

            Assert.Contains("Allow TelmerixMaui to use Camera?", screen);
            Assert.Contains("/web/ticket?code=SION-2024-0001", screen);
        }

        [Fact]
        public void TEL_9_SigningInBringsTheStaffPages()
        {
            var screen = Phone.Use(Phone.SignIn("ana.muller@sion.example", "Secret#2024") + "tap 1");
            // A new device and a wrong password, so nothing from the successful sign-in carries
            // over.
            var refused = Phone.Use(Phone.SignIn("ana.muller@sion.example", "wrong") + "tap 1");

            Assert.Contains("- Work time", screen);
            Assert.Contains("Wrong e-mail address or password", refused);
            Assert.DoesNotContain("- Work time", refused);
        }

        [Fact]
        public void TEL_10_AdministratorsNotificationReachesTheRegisteredDevices()
        {
            var screen = Phone.Use(Phone.Open("Notifications") + Phone.SignIn("admin@sion.example", "Admin#2024") + Phone.Open("Send a notification") + "type 13 Concert moved to Valère\ntap Send\nwait 2000");

            // An anonymous device's private category is off until chosen.
            Assert.Matches(@"Staff\s+\d+\. \[ \] switch", screen.Substring(0, screen.IndexOf("> tap My account", StringComparison.Ordinal)));
            // Passes once the push server logs a line carrying the text typed into field 13.
            Assert.Contains("Concert moved to Valère", ContentServer.WaitForLine("[push] To", "Concert moved to Valère"));
        }

        [Fact]
        public void TEL_10_PushShowsOnceTheAppListensAndOpensThePageItNames()
        {
            // The message pushed before the commands must show once the app listens; the second
            // push's itemId -2 names the page to open.
            var screen = Phone.Use("answer Ok\npush {\"message\":\"Museum reopens\",\"itemId\":\"-2\"}\nwait 2000",
                before: () => MauiDevice.Device.Push(new System.Collections.Generic.Dictionary<string, string> { ["message"] = "Concert moved to Valère" }));

            // The push that came before the app listened shows once it does; the next opens the page it names.
            Assert.Contains("!! Concert moved to Valère", screen);
            Assert.Contains("- Museum of Art", screen.Substring(screen.LastIndexOf("> push", StringComparison.Ordinal)));
            // The device registered its token with the push server.
            ContentServer.WaitForLine("[push] registered device " + MobileApp.Logic.Settings.PhoneId);
        }

        [Fact]
        public void TEL_11_FavoriteAddedOnAPageIsListedAmongTheFavoritesUntilRemovedThere()
        {
            var screen = Phone.Use(Phone.Open("Discover") + "tap Museum\nwait 1000\ntap FavoriteToolBarItem\nwait 500\nback\nwait 500\n" + Phone.Open("Favorites")
                + "tap Museum of Art\nwait 1500\ntap FavoriteToolBarItem\nwait 500\nback\nwait 500");
            // These three markers split the screen into the favourites list, the reopened
            // favourite, and the output after its removal.
            var added = screen.IndexOf("> tap Favorites", StringComparison.Ordinal);
            var opened = screen.IndexOf("> tap Museum of Art", StringComparison.Ordinal);
            var removed = screen.LastIndexOf("> tap FavoriteToolBarItem", StringComparison.Ordinal);

            Assert.Contains("- Museum of Art", screen.Substring(added, opened - added));
            // The favourite opens its page as the list it was added from does: its text and its star.
            Assert.Contains("Paintings of the Valais", screen.Substring(opened, removed - opened));
            Assert.Contains("(FavoriteToolBarItem) toolbar", screen.Substring(opened, removed - opened));
            // After the last back, the favourites list must no longer show the page.
            Assert.DoesNotContain("- Museum of Art", screen.Substring(screen.LastIndexOf("> back", StringComparison.Ordinal)));
        }

        [Fact]
        public void TEL_12_LanguageChosenReloadsTheContentInIt()
        {
            // Counts only German content requests, so the reload in that language is told apart
            // from start-up loads.
            int sent = Count("[content] app 75 (de) sent");

            Phone.Use(Phone.Open("Parameters") + "tap German\nwait 3000");

            Assert.Equal(sent + 1, Count("[content] app 75 (de) sent"));
        }

        [Fact]
        public void TEL_13_DemoPagePicksAnotherCustomersApp()
        {
            // demoApp 2 sets TELMERIX_DEMO_APP for this use only.
            var screen = Phone.Use(Phone.Open("Demo") + "tap app51.png\nwait 4000", demoApp: 2);

            Assert.Contains("== Accident report", screen);
            // Only output after choosing the other app is searched, so the text must come from
            // that app's content.
            Assert.Contains("the guide speaks when you reach each point", screen.Substring(screen.LastIndexOf("> tap app51.png", StringComparison.Ordinal)));
        }

        [Fact]
        public void TEL_14_PdfGuideOpensInTheApp()
        {
            var screen = Phone.Use(Phone.Open("Guides") + "tap Visitor guide\nwait 2000");

            Assert.Contains("/media/data/files/visitor-guide.pdf>", screen);
        }
    }
}
