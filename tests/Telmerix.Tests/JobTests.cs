/*
 * Runs each job as a scripted phone session: a newline-separated list of commands such as tap,
 * wait, type, pick, answer, locate and back. Each test then checks the returned screen text or the
 * server lines that ContentServer has collected. Many assertions cut the screen text at the last
 * echo of a command, such as "> tap save", so that only what showed after that step counts. Server
 * line counts are taken before and after a session, so they measure only what that session caused.
 * Tests that change process-wide settings restore them in finally.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Text.RegularExpressions;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using WelvaVan.DataObjects.Business;
using Xunit;

namespace Telmerix.Tests
{
    /// <summary>
    /// Each job TEL-1 … TEL-22 as a user does it from the app's first page on the phone, against the stand-in servers.
    /// </summary>
    public class JobTests
    {
        /// <summary>
        /// Counts every server line collected so far that contains the part. Unlike WaitForLine,
        /// the match is case-sensitive.
        /// </summary>
        static int Count(string part) => ContentServer.Lines.Count(l => l.Contains(part));

        /// <summary>From today's page back, day by day, to the last working day (the server's entries end yesterday).</summary>
        static string BackToTheLastWorkingDay()
        {
            // Always steps back at least one day, then keeps stepping while the day is a Saturday
            // or Sunday. On a Monday it taps Sunday, Saturday and then Friday as "dd.MM", with a
            // 2-second wait after each; on a Tuesday it taps Monday only.
            var back = "";
            var day = DateTime.Today;
            do
            {
                day = day.AddDays(-1);
                back += $"tap {day:dd.MM}\nwait 2000\n";
            }
            while (day.DayOfWeek is DayOfWeek.Saturday or DayOfWeek.Sunday);
            return back;
        }

        [Fact]
        public void TEL_1_StartLoadsTheContentAndAfterwardsOnlyChecksItsHash()
        {
            // The queue keeps lines from earlier tests, so the check compares against this
            // baseline rather than an absolute count.
            int sent = Count("[content] app 75 (fr) sent");

            var first = Phone.Use("show");
            // sameDevice reuses the data of the first session; only one more "sent" line may
            // appear across both starts.
            var second = Phone.Use("show", sameDevice: true);

            Assert.Contains("Sion city guide", first);
            Assert.Contains("- Discover", first);
            Assert.Contains("- Discover", second);
            // The second start found the same hash and took the content it had saved.
            Assert.Equal(sent + 1, Count("[content] app 75 (fr) sent"));
        }

        [Fact]
        public void TEL_1_StartWithoutTheServerOpensTheSavedContent()
        {
            // The first session leaves content on the device for the offline start to open.
            Phone.Use("show");
            var root = Environment.GetEnvironmentVariable("TELMERIX_API_ROOT");
            // Nothing listens on port 1, so every call to the API root fails; the finally block
            // restores the root so later sessions reach the server even if the assertion fails.
            Environment.SetEnvironmentVariable("TELMERIX_API_ROOT", "http://127.0.0.1:1");
            try
            {
                // The hash check gets no answer: the content saved at the first start opens.
                Assert.Contains("- Discover", Phone.Use("wait 2000", sameDevice: true));
            }
            finally
            {
                Environment.SetEnvironmentVariable("TELMERIX_API_ROOT", root);
            }
        }

        [Fact]
        public void TEL_2_ListPagesAndTheirElementsOpen()
        {
            // back returns to the Discover list between opening Museum and Highlights, so both
            // pages show up in one screen text.
            var screen = Phone.Use("tap Discover\nwait 2000\ntap Museum\nwait 1500\nback\ntap Highlights\nwait 1500");

            Assert.Contains("- Tourbillon castle", screen);
            Assert.Contains("Paintings of the Valais", screen);
            Assert.Contains("(Vineyards)", screen);
        }

        [Fact]
        public void TEL_3_MapShowsItsPointsAndFindsTheAddressOfOne()
        {
            var screen = Phone.Use("tap Map\nwait 2000\nanswer Allow\nwait 1500");

            Assert.Contains("map: Place de la Planta (46.2331, 7.3597)", screen);
            // The tourist office has an address only: the device's address list places it.
            Assert.Contains("Tourist office (46.2276, 7.3591)", screen);
        }

        // A map whose route has no points (the content saved on the device holds none) waits for them only as long as
        // a call may take, then shows its points without the route.
        [Fact]
        public void TEL_3_MapWhoseRouteHasNoPointsStillOpens()
        {
            Phone.Use("show");
            // The content is saved under FORMSDEVICE_HOME, below the app's own folder.
            var saved = Path.Combine(Environment.GetEnvironmentVariable("FORMSDEVICE_HOME"), "Telmerix", "files", "datacontent.json");
            var content = JObject.Parse(File.ReadAllText(saved));
            // An empty "rme" object is written back compactly, and the next session on the same
            // device opens it.
            content["rme"] = new JObject();
            File.WriteAllText(saved, content.ToString(Formatting.None));

            var screen = Phone.Use("tap Map\nwait 2000\nwait 21000", sameDevice: true);

            // Only the text after the long wait's echo counts, so the map has to be on screen once
            // that wait has passed.
            Assert.Contains("map: Place de la Planta (46.2331, 7.3597)", screen.Substring(screen.LastIndexOf("> wait 21000", StringComparison.Ordinal)));
        }

        [Fact]
        public void TEL_4_QuizQuestionOpensWhenTheDeviceReachesItsPlace()
        {
            // The device is placed elsewhere first. After the prompts are answered, the second
            // locate moves it to the question's place, and the question has to open within the
            // 7-second wait.
            var screen = Phone.Use("locate 46.2000 7.3000\ntap Games\nwait 2000\ntap City quiz\nwait 3000\nanswer Yes\nwait 2000\nanswer Allow\nwait 1000\nlocate 46.2353 7.3625\nwait 7000");

            Assert.Contains("== How many hills does Sion have?", screen);
        }

        [Fact]
        public void TEL_4_OldTownWalkOpensThePlaceReached()
        {
            var screen = Phone.Use("locate 46.2353 7.3625\ntap Old town walk\nwait 1500\nanswer Allow\nwait 2000");

            Assert.Contains("== Château de Valère", screen);
        }

        [Fact]
        public void TEL_5_AugmentedRealityViewOpensFromTheGuides()
        {
            // Two answer lines reply to two prompts in a row before calibrating.
            var screen = Phone.Use("locate 46.2331 7.3597\ntap Guides\nwait 2000\ntap Augmented\nwait 2000\nanswer Allow\nanswer Allow\nwait 1000\ntap Calibrate\nwait 3000");

            Assert.Contains("== Around you", screen);
            // Calibrated at the device's position, the view places what is around it.
            Assert.Contains("Château de Valère", screen.Substring(screen.LastIndexOf("> tap Calibrate", StringComparison.Ordinal)));
        }

        [Fact]
        public void TEL_6_AudioGuidePlaysTheDownloadedSound()
        {
            var screen = Phone.Use("tap Audio guide\nwait 2000\ntap play\nwait 2500");

            // Checks only the screen text after the final wait, when playback has been under way
            // for 2.5 seconds.
            Assert.Contains("(pause)", screen.Substring(screen.LastIndexOf("> wait 2500", StringComparison.Ordinal)));
        }

        [Fact]
        public void TEL_6_PausedGuideGoesOnFromWhereItPaused()
        {
            var screen = Phone.Use("tap Audio guide\nwait 2000\ntap play\nwait 2500\ntap pause\nwait 1000\ntap play");
            // Reads the first "[progress N %]" after the last echo of the given command; for
            // example, "[progress 12 %]" gives 12. The assertion accepts equal values.
            int Progress(string after) => int.Parse(Regex.Match(screen.Substring(screen.LastIndexOf(after, StringComparison.Ordinal)), @"\[progress (\d+) %\]").Groups[1].Value);

            Assert.True(Progress("> tap play") >= Progress("> tap pause"));
        }

        [Fact]
        public void TEL_7_ContactFormReachesTheReceiverChosen()
        {
            Phone.Use("tap Contact us\nwait 1500\npick 2 Roadworks\ntype 4 The lamp on Rue du Rhône is broken\ntype 5 Muller\ntype 6 Ana\ntype 8 ana@example.org\ntap Send\nwait 2000");

            // WaitForLine polls because the mail line can reach the server output after the
            // session has returned.
            Assert.Contains("Ana Muller <ana@example.org>: The lamp on Rue du Rhône is broken", ContentServer.WaitForLine("[mail] To roads@sion.example"));
        }

        [Fact]
        public void TEL_8_ScannedTicketOpensTheTicketCheck()
        {
            // The picture's path answers the scanner's prompt, just as a chosen file would.
            var screen = Phone.Use($"tap Scanner\nwait 2000\nanswer {Path.Combine(AppContext.BaseDirectory, "ticket.png")}\nwait 3000\ntap 3\ntap 2");

            Assert.Contains("/web/ticket?code=SION-2024-0001", screen);
            Assert.Contains("valid, welcome", screen);
            // The check stops at "&user=", so any user value passes.
            Assert.Contains("[browser] " + ContentServer.Root + "/web/ticket?code=SION-2024-0001&user=", screen);
        }

        [Fact]
        public void TEL_9_SigningInBringsTheStaffPages()
        {
            // Three sessions: a correct sign-in, a wrong password, then a new account created from
            // the sign-in page.
            var screen = Phone.Use(Phone.SignIn(Phone.Ana, Phone.Secret));
            var refused = Phone.Use(Phone.SignIn(Phone.Ana, "wrong"));
            Phone.Use("tap My account\nwait 2000\ntap 6\ntap No account\nwait 2000\ntype 2 zoe@example.org\ntype 3 Sunflower#2024\ntype 4 Sunflower#2024\ntap Create my account\nwait 3000");

            Assert.Contains("- Work time", screen);
            Assert.Contains("Wrong e-mail address or password", refused);
            Assert.Contains("You don't have account yet ?", refused);
            Assert.DoesNotContain("- Work time", refused);
            // The account mail is matched by its recipient line, with the same polling as the
            // other mail checks.
            Assert.Contains("your account is ready", ContentServer.WaitForLine("[mail] To zoe@example.org"));
        }

        [Fact]
        public void TEL_10_AdministratorsNotificationReachesTheRegisteredDevices()
        {
            Phone.Use(Phone.SignIn("admin@sion.example", "Admin#2024") + "tap Send a notification\nwait 3000\ntype 7 Concert moved to Valère\ntap Send\nwait 2000"
                + "\nanswer Ok\ntype 7 Staff meeting at eight\ntap 18\ntap Send\nwait 2000");

            // Both parts must appear in one line, so an older push line from another message
            // cannot match.
            Assert.Contains("Concert moved to Valère", ContentServer.WaitForLine("[push] To", "Concert moved"));
            // The private Staff category reaches only the devices that chose it: none here.
            Assert.Contains("to 0 device(s)", ContentServer.WaitForLine("[notification] Staff meeting at eight"));
        }

        [Fact]
        public void TEL_10_PushShowsOnceTheAppListensAndOpensThePageItNames()
        {
            // pushAtStart gives the session a message before it begins; the push command delivers
            // a second one as JSON while it runs.
            var screen = Phone.Use("answer Ok\npush {\"message\":\"New in the audio guide\",\"itemId\":\"-4\"}\nwait 1500", pushAtStart: "Concert moved to Valère");

            // Reaching the device as the app started, the message shows once the main page listens.
            Assert.Contains("!! Concert moved to Valère", screen.Substring(0, screen.IndexOf("> answer Ok", StringComparison.Ordinal)));
            Assert.Contains("Twelve minutes through the old town", screen.Substring(screen.IndexOf("> push", StringComparison.Ordinal)));
            // The registration line is found by the device's own identifier.
            Assert.Contains("registered device", ContentServer.WaitForLine("token device-" + FormsDevice.Device.DeviceId));
        }

        [Fact]
        public void TEL_11_FavoriteAddedOnAPageIsListedAmongTheFavorites()
        {
            var screen = Phone.Use("tap Discover\nwait 2000\ntap Museum\nwait 1000\ntap Favorite\nwait 500\nback\nwait 500\ntap 1\ntap Favorites\nwait 2000");

            Assert.Contains("- Museum of Art", screen.Substring(screen.LastIndexOf("== Favorites", StringComparison.Ordinal)));
        }

        [Fact]
        public void TEL_12_LanguageChosenReloadsTheContentInIt()
        {
            // Baseline for English content sends, taken before the language change.
            int sent = Count("[content] app 75 (en) sent");

            Phone.Use("tap Parameters\nwait 2000\ntap English\nwait 4000");

            Assert.Equal(sent + 1, Count("[content] app 75 (en) sent"));
        }

        [Fact]
        public void TEL_12_DeviceLanguageTheContentLacksGivesItsFirstLanguageToTheTexts()
        {
            var deviceLanguage = CultureInfo.DefaultThreadCurrentUICulture;
            // Threads started after this point default to Italian for the UI culture; the finally
            // block restores the earlier value.
            CultureInfo.DefaultThreadCurrentUICulture = new CultureInfo("it-IT");
            try
            {
                Phone.Use("show");
            }
            finally
            {
                CultureInfo.DefaultThreadCurrentUICulture = deviceLanguage;
            }

            // The content offers French, English and German: the texts take French, the language the content comes in.
            Assert.Equal("fr", MobileApp.Resources.GlobalResources.Culture.TwoLetterISOLanguageName);
        }

        [Fact]
        public void TEL_13_DemoPagePicksAnotherCustomersApp()
        {
            var screen = Phone.Use("answer Deny\ntap Demo\nwait 2000\ntap 8\nwait 4000", demoApp: 2);

            Assert.Contains("Obdavio fleet", screen);
            // Only the text after the last "> tap 8" echo counts, so the other app's name has to
            // appear once the pick is made.
            Assert.Contains("MitaLix audio trails", screen.Substring(screen.LastIndexOf("> tap 8", StringComparison.Ordinal)));
        }

        [Fact]
        public void TEL_14_PdfGuideOpensInTheApp()
        {
            var screen = Phone.Use("tap Guides\nwait 2000\ntap Visitor guide\nwait 2000");

            // The PDF address is built from the media root that ContentServer set.
            Assert.Contains($"<web: {ContentServer.Root}/media/data/files/visitor-guide.pdf>", screen);
        }

        [Fact]
        public void TEL_15_ChangedWorkTimeChangesTheDayTotal()
        {
            var screen = Phone.Use(Phone.SignIn(Phone.Ana, Phone.Secret) + "tap Today\nwait 3000\n" + BackToTheLastWorkingDay() + "tap 08:00 - 12:00\nwait 3000\npick 5 10:30\ntap save\nwait 3000\ntype 23 42\nwait 3000");

            // Worked total: the morning entry becomes 10:30 - 12:00 (1:30), and the afternoon
            // entry 13:00 - 17:00 (4:00) stays, giving 5:30.
            var after = screen.Substring(screen.LastIndexOf("> tap save", StringComparison.Ordinal));
            Assert.Contains("10:30 - 12:00", after);
            Assert.Contains("5:30", after);
            // 42 km by car at 0.70 a km.
            Assert.Contains("CHF 29.40", screen.Substring(screen.LastIndexOf("> type 23 42", StringComparison.Ordinal)));
        }

        [Fact]
        public void TEL_15_ProjectSearchIgnoresCaseAndAccents()
        {
            // The arrow beside the project opens the project search (on the afternoon entry, which TEL_15's change leaves alone).
            var screen = Phone.Use(Phone.SignIn(Phone.Ana, Phone.Secret) + "tap Today\nwait 3000\n" + BackToTheLastWorkingDay() + "tap 13:00 - 17:00\nwait 3000\ntap icon35.png\nwait 1000\ntype 19 Saint-Guérin\nwait 1000");

            Assert.Contains("- School Saint-Guérin", screen.Substring(screen.LastIndexOf("> type 19", StringComparison.Ordinal)));
        }

        [Fact]
        public void TEL_16_TimeClockCodeScannedByAnEmployeeStartsTheTimer()
        {
            // The time clock's page shows its signed code, kept as a picture file in the device's cache; the employee's
            // phone scans it on today's page.
            var clock = Phone.Use(Phone.SignIn("clock@sion.example", "Clock#2024") + "tap Time clock\nwait 3000");
            // Takes the newest file in the device cache by last write time, which is the code the
            // time clock's page has just written.
            var code = new DirectoryInfo(Path.Combine(Environment.GetEnvironmentVariable("FORMSDEVICE_HOME"), "Telmerix", "cache")).GetFiles().OrderBy(f => f.LastWriteTimeUtc).Last().FullName;

            // The path of that picture answers the employee's scan prompt.
            Phone.Use(Phone.SignIn("marc.rey@sion.example", Phone.Secret) + $"tap Today\nwait 3000\ntap icon40.png\nwait 1000\nanswer Allow\nwait 2000\nanswer {code}\nwait 4000");

            Assert.Contains("Entrance Time Clock", clock);
            // The timer start is checked on the server side, by the employee's address in the time
            // clock line.
            Assert.Contains("marc.rey@sion.example started", ContentServer.WaitForLine("[timeclock]", "marc.rey"));
        }

        [Fact]
        public void TEL_17_SupervisorValidatesAnEmployeesDay()
        {
            var screen = Phone.Use(Phone.SignIn(Phone.Ana, Phone.Secret) + "tap Validation\nwait 3000\ntap Marc\nwait 3000\ntap 3\nwait 3000\ntap validate\nwait 3000");

            // Finds the first heading after "> tap 3" that starts with "== ", has a letter next
            // and contains a digit, which is taken as the day heading.
            var day = screen.Substring(screen.IndexOf("> tap 3", StringComparison.Ordinal)).Split('\n').First(l => l.StartsWith("== ") && char.IsLetter(l[3]) && l.Any(char.IsDigit));
            // Drops the heading's first word and parses the rest as a Swiss French date.
            var date = DateTime.Parse(string.Join(" ", day.Trim('=', ' ').Split(' ').Skip(1)), new System.Globalization.CultureInfo("fr-CH"));
            // Asks the server directly for that day. The anonymous type's properties take their
            // names from Year, Month and Day.
            var byDay = JObject.Parse(Post("WorkTime/ByDay", new { EmployeeUser = Phone.Ana, date.Year, date.Month, date.Day, ValidationForSup = true, ValidationEmployeeId = 3 }));
            Assert.Equal(1, (int)byDay["ValidationState"]);
        }

        [Fact]
        public void TEL_18_NewProjectIsPlacedAtTheDevicesPosition()
        {
            // locate comes before the tap and prompt that follow, and the 7-second wait allows
            // time for the position to be used.
            var screen = Phone.Use(Phone.SignIn(Phone.Ana, Phone.Secret)
                + "tap Projects\nwait 3000\ntap New project\nwait 3000\ntype 2 Library works\ntype 3 Planta\nlocate 46.2331 7.3597\ntap 4\nwait 1000\nanswer Allow\nwait 7000\ntap Create my account\nwait 3000");

            Assert.Contains("[City] = Sion", screen);
            Assert.Contains("The project Library works is saved", screen);
        }

        [Fact]
        public void TEL_19_FurnitureRemovedFromAProject()
        {
            var screen = Phone.Use(Phone.SignIn(Phone.Ana, Phone.Secret) + "tap Furniture\nwait 3000\ntap Town hall\nwait 3000\ntap icon1.png\nwait 1000\nanswer Yes\nwait 3000");

            Assert.Contains("Desk | 4 | pce", screen);
            // Only the text after the last confirmation is checked, so the desk row must be gone
            // once removal is confirmed.
            Assert.DoesNotContain("Desk | 4", screen.Substring(screen.LastIndexOf("> answer Yes", StringComparison.Ordinal)));
        }

        [Fact]
        public void TEL_20_MitaLixStartPageOpensTheTrailPicker()
        {
            // Opened again once the fix (on the Rhône trail) is known, Trails opens on the nearest trail.
            var screen = Phone.Use("locate 46.2250 7.3650\ntap 4\nwait 3000\nanswer Allow\nwait 2000\ntap 1\ntap Trails\nwait 3000\ntap Nature\nwait 3000", demoApp: 51);

            Assert.Contains("(Choose a trail)", screen);
            // Only the text after the last "> tap Trails" counts, which is the second opening,
            // after the position is known.
            Assert.Contains("Rhône trail", screen.Substring(screen.LastIndexOf("> tap Trails", StringComparison.Ordinal)));
            // The nearest stop of the theme opens with its commentary.
            Assert.Contains("(play)", screen.Substring(screen.LastIndexOf("> tap Nature", StringComparison.Ordinal)));
        }

        [Fact]
        public void TEL_21_AccidentReportNamesTheNearestAddress()
        {
            // Sends twice, leaves the page, opens it again and sends once more, answering Ok after
            // each send.
            var screen = Phone.Use("locate 46.2331 7.3597\nanswer Allow\nwait 1000\ntap Accident\nwait 6000\ntap 3\nanswer Allow\nanswer Take picture\n"
                + $"answer {Path.Combine(AppContext.BaseDirectory, "ticket.png")}\nwait 1000\ntap Email sent\nwait 2000\nanswer Ok\ntap Email sent\nanswer Ok"
                + "\nback\ntap Accident\nwait 3000\ntap Email sent\nanswer Ok", demoApp: 2);

            Assert.Contains("Place de la Planta, 1950 Sion / Latitude: 46.2331 / Longitude: 7.3597", screen);
            Assert.Contains("[email] attachment:", screen);
            Assert.Matches(@"\[email\] subject: Accident report[\s\S]*Thank you, your accident report was sent\.", screen);
            // Each send shows one thanks, also once the page was left and opened again: none is left when it is answered.
            Assert.All(screen.Split("> answer Ok").Skip(1), after => Assert.DoesNotContain("Thank you", after.Split("\n> ")[0]));
        }

        [Fact]
        public void TEL_22_PrinoVexIdentityScanOpensTheBooking()
        {
            Phone.Use("answer Deny\ntap Demo\nwait 2000\ntype 3 prinovex\ntype 4 demo\ntap 5\nwait 4000\ntap My account\nwait 2000\ntype 3 marc.rey@sion.example\ntype 4 Secret#2024\ntap Login\nwait 4000"
                + $"\ntap Check in\nwait 3000\ntap Prendre\nwait 1000\nanswer Allow\nwait 1000\nanswer {Path.Combine(AppContext.BaseDirectory, "ticket.png")}\nwait 3000", demoApp: 2);

            // The booking is checked on the server by the account that signed in during the
            // session.
            Assert.Contains("for marc.rey@sion.example", ContentServer.WaitForLine("[checkin] booking"));
        }

        static string Post(string path, object request)
        {
            using var http = new HttpClient();
            // Posts the object as UTF-8 JSON to the French API path under the server root,
            // blocking on Result.
            var reply = http.PostAsync($"{ContentServer.Root}/fr/api/v1/{path}", new StringContent(JsonConvert.SerializeObject(request), Encoding.UTF8, "application/json")).Result;
            // Throws HttpRequestException on a status outside 2xx, otherwise returns the body as
            // text.
            return reply.EnsureSuccessStatusCode().Content.ReadAsStringAsync().Result;
        }
    }
}
