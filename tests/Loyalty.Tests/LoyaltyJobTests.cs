/*
 * Runs the loyalty app's jobs from its first screen by feeding RunApp a newline-separated script,
 * optionally as a given user and on a given device directory. Each test then checks the screen
 * text a command left. After slices the transcript by exact command lines, and a shared device
 * directory lets a second RunApp see what the first stored. The download tests skip the screen:
 * they set up the device themselves, run FileDownloader inside AndroidDevice.Device.Run, and check
 * the intent handed to another app or how often a download is reported.
 */
using System;
using System.IO;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using MobileApp.Android.Services;
using MobileApp.Shared.PlatformSpecific.Interfaces;
using Xunit;
using static Loyalty.Tests.LoyaltyFixture;

namespace Loyalty.Tests
{
    /// <summary>The jobs AND-12 … AND-15 from the app's first screen (the container's home), then their rules.</summary>
    public class LoyaltyJobTests
    {
        /// <summary>What the screen printed after the command (its last time, or its first).</summary>
        static string After(string screen, string command, bool first = false)
        {
            // The search includes the trailing newline so only the exact command line matches; ">
            // tap Log in" cannot stop at "> tap Log in with Facebook".
            var at = first ? screen.IndexOf("> " + command + "\n", StringComparison.Ordinal) : screen.LastIndexOf("> " + command + "\n", StringComparison.Ordinal);
            // Fails with the whole transcript when the command never ran.
            Assert.True(at >= 0, $"no command {command} in:\n{screen}");
            // Searching from at + 2 skips this command's own "> "; the slice runs up to the next
            // echoed command or, for the last command, to the end.
            var next = screen.IndexOf("\n> ", at + 2, StringComparison.Ordinal);
            return next < 0 ? screen.Substring(at) : screen.Substring(at, next - at);
        }

        /// <summary>
        /// A whole push command line, so After(screen, Push) can find the screen it produced.
        /// </summary>
        const string Push = "push {\"M\":\"Your beans are roasted\",\"AK\":\"6f1c2b1e-8f53-4c5e-9a43-0c2d7e1b4a01\",\"LT\":\"message\",\"T\":\"Bean There Café\",\"MID\":\"7\"}";

        [Fact]
        public void AND_12_LogInWithEmail()
        {
            // One device directory serves both runs, so the second start finds the log-in the
            // first one stored.
            var device = Directory.CreateTempSubdirectory("loyalty-device").FullName;
            var screen = RunApp(EmailLogIn, device: device);
            Assert.Contains("== Admin ==", After(screen, "answer Allow"));
            var home = After(screen, "tap Log in");
            Assert.Contains("== Bean There Café ==", home);
            Assert.Contains("(LOYALTY CARD)", home);
            // The next start on the device keeps the log-in.
            Assert.Contains("LOGGED IN AS: ANA", After(RunApp("tap Bean\ntap YOUR BEANS\n", device: device), "tap YOUR BEANS"));
        }

        [Fact]
        public void LogIn_WithAWrongPasswordStaysOnTheForm()
        {
            // The fixture's e-mail script with the password swapped for a wrong one.
            var screen = RunApp(EmailLogIn.Replace("Secret#2024", "Secret#2025"));
            var form = After(screen, "tap Log in");
            Assert.Contains("== NORVINOR ==", form);
            Assert.Contains("[E-mail address] = ana@example.org", form);
        }

        [Fact]
        public void LogIn_WithFacebookOfAnEmailMemberAsksForThePasswordToLink()
        {
            // The wrong password is confirmed first and the right one second, so the script holds
            // two Confirm answers.
            var screen = RunApp(FacebookLogIn + "type 2 Secret#2025\nanswer Confirm\ntype 2 Secret#2024\nanswer Confirm\n", "Ana Lopez <ana@example.org>");
            Assert.Contains("Enter the password of your e-mail account to link it.", After(screen, "tap Log in with Facebook"));
            // first: true gives the screen after the refused attempt; the default gives the last,
            // successful one.
            var refused = After(screen, "answer Confirm", first: true);
            Assert.Contains("Enter the password of your e-mail account to link it.", refused);
            Assert.DoesNotContain("== Bean There Café ==", refused);
            Assert.Contains("== Bean There Café ==", After(screen, "answer Confirm"));
        }

        [Fact]
        public void AND_13_BrowseTheMerchantsPagesMapAndContact()
        {
            var screen = RunApp(EmailLogIn + "tap WELCOME\ntap Like\nback\ntap OUR MENU\ntap ESPRESSO\nback\nback\ntap CAKES\ntap Brownie\nback\ntap FIND US\nback\ntap CONTACT US\n");
            // Liking raises the shown count to 1.
            Assert.Contains("(Like (1))", After(screen, "tap Like"));
            Assert.Contains("(FLAT WHITE)", After(screen, "tap OUR MENU"));
            Assert.Contains("A double shot of our house blend: 2.20", After(screen, "tap ESPRESSO"));
            Assert.Contains("Dark chocolate: 2.90", After(screen, "tap Brownie"));
            var map = After(screen, "tap FIND US");
            Assert.Contains("[marker] Bean There Café (53.7949,-1.5475)", map);
            Assert.Contains("[route] 53.79,-1.54 to 53.7949,-1.5475, 0.73 km", map);
            Assert.Contains("12 Station Road, Leeds LS1 4DY", map);
            Assert.Contains("(0113 496 0000)", After(screen, "tap CONTACT US"));
        }

        [Fact]
        public void AND_13_LikesComeBackFromTheServerOnTheNextStart()
        {
            // The same device and user for both runs.
            var (device, user) = (Directory.CreateTempSubdirectory("loyalty-device").FullName, NewFacebookUser("Lea"));
            // The likes reach the server a few seconds after the tap (the statistic waits for a location).
            RunApp(FacebookLogIn + "tap OUR MENU\ntap ESPRESSO\ntap Like\nback\nback\ntap CAKES\ntap Like\nwait 7000\n", user, device);
            var screen = RunApp("tap Bean\ntap OUR MENU\ntap ESPRESSO\ntap Like\nback\nback\ntap CAKES\ntap Like\ntap Brownie\ntap Like\n", user, device);
            // Splitting on the message gives one more part than its occurrences, so 3 parts means
            // the two items liked in the first run show disabled buttons.
            Assert.Equal(2, screen.Split("!! Like (1) is disabled").Length - 1);
            // Brownie was not liked before, so its button is still plain.
            Assert.Contains("(Like)", After(screen, "tap Brownie"));
            // The last Like, on Brownie, shows a count of 1.
            Assert.Contains("(Like (1))", After(screen, "tap Like"));
        }

        [Fact]
        public void AND_14_CollectPointsRedeemTheRewardAndBuyAnOffer()
        {
            // A new user for this test, so the card starts with no points.
            var user = NewFacebookUser("Pia");
            var screen = RunApp(FacebookLogIn + "tap LOYALTY CARD\ntap FREE\ntap scanButton\nanswer Allow\nscan BEAN-DOUBLE-DAY\nanswer OK\n"
                + "tap scanButton\nscan BEAN-DOUBLE-DAY\nanswer OK\ntap scanButton\nscan BEAN-COUNTER-1\ntap OK\ntap Redeem now\ntap Staff\nanswer Yes\nanswer OK\n"
                + "back\nback\ntap BUY OUR\ntap Mr\ntype 18 07700 900123\ntap button_next\nanswer Buy Now\ntap OK\nback\ntap YOUR BEANS\ntap ScanBtn\nscan BEAN-COLLECT\n", user);
            // After reads the second double-day scan, which still adds 2 points.
            Assert.Contains("2 points has been added to your card.", After(screen, "scan BEAN-DOUBLE-DAY"));
            // The third scan completes the card.
            Assert.Contains("Congratulations!", After(screen, "scan BEAN-COUNTER-1"));
            Assert.Contains("Reward cleared and card has been reset.", After(screen, "answer Yes"));
            WaitForLine("[redeem]", "Free coffee: 0 left");
            Assert.Contains("Thank you Pia! You bought 1 x House beans 250 g for 6.50.", After(screen, "answer Buy Now"));
            Assert.Contains("0 redemptions remaining", After(screen, "scan BEAN-COLLECT"));
            WaitForLine("[redeem]", "House beans 250 g: 0 left");
        }

        [Fact]
        public void Scan_RefusesAWrongCodeAndAFourthScanOnADay()
        {
            // A wrong code is refused; then COUNTER-1, COUNTER-2 and COUNTER-1 are three accepted
            // scans, so the final COUNTER-2 is the fourth of the day.
            var screen = RunApp(FacebookLogIn + "tap LOYALTY CARD\ntap FREE\ntap scanButton\nanswer Allow\nscan BEAN-SHOP-FLOOR\nanswer OK\n"
                + "tap scanButton\nscan BEAN-COUNTER-1\nanswer OK\ntap scanButton\nscan BEAN-COUNTER-2\nanswer OK\ntap scanButton\nscan BEAN-COUNTER-1\nanswer OK\n"
                + "tap scanButton\nscan BEAN-COUNTER-2\n", NewFacebookUser("Ray"));
            Assert.Contains("Wrong QR code", After(screen, "scan BEAN-SHOP-FLOOR"));
            // After takes the last COUNTER-2 scan, the fourth one.
            Assert.Contains("Daily limit reached", After(screen, "scan BEAN-COUNTER-2"));
        }

        [Fact]
        public void AND_15_ChatAndPushMessage()
        {
            // The push is fed as one command after leaving the chat; answering OK on its dialog
            // opens the chat again.
            var screen = RunApp(EmailLogIn + "tap Chat\nback\n" + Push + "\nanswer OK\n");
            Assert.Contains("Your order: Your beans are ready to collect.", After(screen, "tap Chat"));
            // The push command's own screen holds both the notification and the inbox count.
            var pushed = After(screen, Push);
            Assert.Contains("(notification) Bean There Café: Your beans are roasted", pushed);
            Assert.Contains("You have 1 new message in your inbox.", pushed);
            Assert.Contains("== Chat ==", After(screen, "answer OK"));
            WaitForLine("[push] endpoint", "registered for app 6f1c2b1e-8f53-4c5e-9a43-0c2d7e1b4a01", "norvinor-6f1c2b1e");
        }

        [Fact]
        public void AND_15_APushOpensItsPageOnce()
        {
            // Unlike Push, this one has LT set to page and carries an LUID; tapping its
            // notification must open that page.
            var push = "push {\"M\":\"Come and say hello\",\"AK\":\"6f1c2b1e-8f53-4c5e-9a43-0c2d7e1b4a01\",\"LT\":\"page\",\"LUID\":\"c1000000-0000-4000-8000-000000000001\",\"T\":\"Bean There Café\",\"MID\":\"8\"}";
            var screen = RunApp(EmailLogIn + push + "\ntap notification\nback\ntap refresh\n");
            Assert.Contains("== Welcome ==", After(screen, "tap notification"));
            // A reload of the home page stays there.
            Assert.Contains("== Bean There Café ==", After(screen, "tap refresh"));
        }

        [Fact]
        public void AND_15_DownloadADocumentAndOpenIt()
        {
            // A fresh data directory before Init, so no files from another test are on the device.
            Environment.SetEnvironmentVariable("ANDROID_DATA", Directory.CreateTempSubdirectory("loyalty-device").FullName);
            // Init runs on its own thread and is joined, so the device is set up before Run is
            // called.
            var init = new Thread(() => AndroidDevice.Device.Init("LoyaltyTests"));
            init.Start();
            init.Join();
            Intent viewed = null;
            // Records the intent the app hands to another app, here the request to view the
            // document.
            ActivityStack.OtherApp += intent => viewed = intent;
            // The assertions below read viewed, so they rely on Run returning only once the
            // lambda's task has finished.
            AndroidDevice.Device.Run(async () =>
            {
                // The static context is set before the downloader is built.
                FileDownloader.Context = (ContextWrapper)Application.Context;
                var downloader = new FileDownloader();
                var done = new TaskCompletionSource<string>();
                // Once the file is saved, it is opened as a document and its path completes the
                // wait.
                downloader.OnFileDownloaded += (sender, e) =>
                {
                    ((IDocumentView)new DocumentView()).DocumentView(e.PathToFile, "Price list");
                    // TrySetResult, so a second report would not throw.
                    done.TrySetResult(e.PathToFile);
                };
                downloader.DownloadFile(ServerUrl + "/files/price-list.pdf", null, "price-list.pdf", "token");
                await done.Task;
            });
            // The viewer was asked to open a PDF, and the saved file begins with %PDF.
            Assert.Equal("application/pdf", viewed.Type);
            Assert.StartsWith("%PDF", Encoding.ASCII.GetString(File.ReadAllBytes(viewed.Data.Path)));
        }

        [Fact]
        public void DownloadFile_TwiceOnOneDownloaderReportsEachDownloadOnce()
        {
            Environment.SetEnvironmentVariable("ANDROID_DATA", Directory.CreateTempSubdirectory("loyalty-device").FullName);
            var init = new Thread(() => AndroidDevice.Device.Init("LoyaltyTests"));
            init.Start();
            init.Join();
            var reported = 0;
            AndroidDevice.Device.Run(async () =>
            {
                FileDownloader.Context = (ContextWrapper)Application.Context;
                var downloader = new FileDownloader();
                var done = new TaskCompletionSource();
                // Completes only on the second report.
                downloader.OnFileDownloaded += (sender, e) => { if (++reported == 2) done.TrySetResult(); };
                downloader.DownloadFile(ServerUrl + "/files/price-list.pdf", null, "price-list.pdf", "token");
                // A second download on the same instance, saved under a different file name.
                downloader.DownloadFile(ServerUrl + "/files/price-list.pdf", null, "price-list-2.pdf", "token");
                await done.Task;
                // A short wait lets any extra report arrive before the count is checked, so a
                // third report would fail the test.
                await Task.Delay(500);
            });
            Assert.Equal(2, reported);
        }
    }
}
