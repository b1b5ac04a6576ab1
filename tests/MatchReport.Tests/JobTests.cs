/*
 * Each test starts the app through TestApp.Screen, which feeds the scripted commands to the app's
 * console screen and splits the printed output into screens. Index 0 is the screen shown on start,
 * and each later index belongs to one command. Every test first calls TestApp.Start, which clears
 * the recorded alerts and signs the official in or out. It then asserts on screen text or on the
 * alert messages collected by Dialogs. Tests run one at a time against one server, so answers
 * saved by one test stay on the server for the tests after it.
 */
using System;
using System.Linq;
using MobileApp.Services;
using Xunit;

namespace MatchReport.Tests
{
    /// <summary>
    /// One test per job of the map (MR-1 … MR-9): the app started on the host's screen, driven as the official
    /// does, against the stand-in server.
    /// </summary>
    public class JobTests
    {
        [Fact]
        public void MR_1_LogInStayLoggedInAndLogOut()
        {
            // Signed out, so the app opens on log-in; the number after "type" is the index an
            // input shows on screen, as the search test's "2. [Search]" line confirms.
            TestApp.Start(signedIn: false);

            // The wrong password must raise exactly one alert; the second, correct attempt lands
            // on the dashboard, so only the last screen carries the welcome text.
            var screens = TestApp.Screen("type 2 jsmith", "type 4 wrong", "tap Log In", "type 4 Whistle#2024", "tap Log In");
            Assert.Equal("The user name or password is incorrect.", Assert.Single(TestApp.Dialogs.Messages));
            Assert.Contains("Welcome back Jordan Smith", screens.Last());

            // screens[0] is the dashboard the app reopens on while still signed in; the last
            // screen follows Sign Out.
            screens = TestApp.Screen("tap menu", "tap Sign Out");
            Assert.StartsWith("== DASHBOARD ==", screens[0]);
            Assert.StartsWith("== Log In ==", screens.Last());
            // An empty script still yields the start screen, which shows that the sign-out lasts
            // into a fresh run of the app.
            Assert.StartsWith("== Log In ==", TestApp.Screen()[0]);
        }

        [Fact]
        public void MR_2_LandingShowsTheOverdueReport()
        {
            TestApp.Start();

            var screens = TestApp.Screen("tap Rovers v United");

            // Index 0 is the landing screen before any tap; index 1 is the page the tap opened.
            Assert.Contains("(Report Status: Incomplete & Overdue | Rovers v United)", screens[0]);
            Assert.DoesNotContain("City v Town", screens[0]);
            Assert.Contains("== Match Report ==", screens[1]);
        }

        [Fact]
        public void MR_3_FixtureSchedule()
        {
            TestApp.Start();

            var fixtures = TestApp.Screen("tap Fixtures Schedule").Last();

            Assert.StartsWith("== Fixtures Schedule ==", fixtures);
            // IndexOf gives -1 when text is missing, so this range requires Harbour v Valley to be
            // present and listed before County v Albion; positions 40 and 90 pass, while -1 or 120
            // against 90 fail.
            Assert.InRange(fixtures.IndexOf("- Harbour v Valley", StringComparison.Ordinal), 0, fixtures.IndexOf("- County v Albion", StringComparison.Ordinal));
        }

        [Fact]
        public void MR_4_ReportListsCurrentAndArchived()
        {
            TestApp.Start();

            // screens: 0 dashboard, 1 current report list, 2 menu, 3 archive.
            var screens = TestApp.Screen("tap Submit Match Report", "tap menu", "tap Match Reports Archive");

            Assert.Contains("- Rovers v United", screens[1]);
            Assert.DoesNotContain("Athletic v Wanderers", screens[1]);
            Assert.StartsWith("== Match Reports Archive ==", screens[3]);
            Assert.Contains("- Athletic v Wanderers", screens[3]);
            Assert.DoesNotContain("Rovers v United", screens[3]);
        }

        // Answers typed, chosen and picked are saved on the server and read back when the report opens again.
        [Fact]
        public void MR_5_FillInAndSaveAReport()
        {
            TestApp.Start();

            // Inputs 9, 11, 15 and 19 take a typed text, a typed number, a tapped option and a
            // picked value.
            var screens = TestApp.Screen("tap Rovers v United", "type 9 Dry, light wind", "type 11 10", "tap 15", "pick 19 On time", "tap Save");
            Assert.Contains("[done] Report saved", screens.Last());
            // A screen can hold lines printed before its title, so the last "==" title line is
            // what shows the page now open.
            Assert.StartsWith("== DASHBOARD ==", screens.Last().Split('\n').Last(l => l.StartsWith("==")));

            // A new run reopens the report, so the four renderings below come from answers read
            // back from the server.
            var report = TestApp.Screen("tap Rovers v United").Last();
            Assert.Contains("9.   [] = Dry, light wind", report);
            Assert.Contains("11.   [] = 10", report);
            Assert.Contains("15.   (Good \u2713)", report);
            Assert.Contains("19.   {: On time}", report);
        }

        // The report's page on the reporting site opens with the official's token; a question's PDF is downloaded.
        [Fact]
        public void MR_6_ReportOnTheReportingSiteAndAsPdf()
        {
            TestApp.Start();

            // screens: 0 dashboard, 1 report, 2 web page, 3 report after back, 4 PDF.
            var screens = TestApp.Screen("tap Rovers v United", "tap Open this report on the reporting site", "back", "tap Pitch rating guide (PDF)");

            Assert.Contains("<web: Rovers v United", screens[2]);
            Assert.Contains("Match Observation: Incomplete & Overdue", screens[2]);
            // The document address is percent-encoded into one path segment; \d+ accepts whichever
            // free port the server got.
            Assert.Matches(@"\[pdf\] .*/PDF/127\.0\.0\.1%3A\d+%2Fdocuments%2Fpitch-rating-guide\.pdf: 1 page\(s\)", screens[4]);
        }

        // A failed call is logged; the log page lists it before an earlier entry.
        [Fact]
        public void MR_7_LocalLogNewestFirst()
        {
            TestApp.Start();
            // A unique text, so its position cannot be confused with entries left by earlier runs.
            var earlier = "earlier entry " + Guid.NewGuid();
            Logger.Log(earlier);

            var log = TestApp.Screen("tap Rovers v United", "tap Calculate Rating", "back", "tap menu", "tap Version").Last();

            Assert.StartsWith("== View Log ==", log);
            // Newest first: the failure's index must be at least 0 and below the earlier entry's
            // index.
            Assert.InRange(log.IndexOf("API call failed", StringComparison.Ordinal), 0, log.IndexOf(earlier, StringComparison.Ordinal));
        }

        [Fact]
        public void MR_8_MenuOpensEachPage()
        {
            TestApp.Start();

            var screens = TestApp.Screen("tap menu", "tap Fixtures Schedule", "tap menu", "tap Match Reports Archive", "tap menu", "tap Dashboard");

            // Each screen's first "== X ==" line is split on "==" and trimmed to X, giving the
            // page order with the menu between pages.
            Assert.Equal(new[] { "DASHBOARD", "Menu", "Fixtures Schedule", "Menu", "Match Reports Archive", "Menu", "DASHBOARD" },
                screens.Select(s => s.Split('\n').First(l => l.StartsWith("== ")).Split("==")[1].Trim()));
        }

        [Fact]
        public void MR_9_SearchFromTheMenu()
        {
            TestApp.Start();

            var search = TestApp.Screen("tap menu", "tap Search", "type 2 Rovers").Last();

            Assert.StartsWith("== Search ==", search);
            // The typed text appears against input 2, the search field.
            Assert.Contains("2. [Search] = Rovers", search);
        }
    }
}
