/*
 * End-to-end jobs that drive the app with scripts of steps ("tap", "type N", "pick N", "answer",
 * "wait", "back", "network off") and check the screen transcript that Run, Do and Quit return.
 * After cuts that transcript at a given step. WaitForLine checks lines the server side writes,
 * such as mails, bank and meter records. Some tests also call ApiUri directly to check server
 * state, using Token and Bearer to act as the customer. The tests that post outages remove them in
 * a finally block, so no later test starts under an outage.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Text.Json;
using System.Text.RegularExpressions;
using Xunit;
using static Cyveto.Tests.Phone;
using static Cyveto.Tests.TestApp;

namespace Cyveto.Tests
{
    /// <summary>
    /// Jobs CYV-1 … CYV-24 from the host's first page: the host program on a phone of its own, typed at as a user
    /// does, against the stand-in server. The customers are the server's: Alice (metered, two accounts), Ben (not
    /// yet registered), Carol (unmetered) and Dan (whose password is reset).
    /// </summary>
    public class JobTests
    {
        /// <summary>
        /// Two signed-up customers shared by many jobs. The first also has customer reference
        /// 12345678, which CYV_2 and CYV_9 use in place of the email.
        /// </summary>
        const string Alice = "alice.walker@example.org", AlicePassword = "Water#2024";
        const string Carol = "carol.hughes@example.org", CarolPassword = "River#2024";

        /// <summary>
        /// The window runs from an hour ago to two hours ahead, so the outage is in force when the
        /// app asks. The call blocks on Result, and a failed post throws before the job starts.
        /// </summary>
        static void PostOutage(int type, string headline) => Http.PostAsync(ApiUri + "/operator/outages?company=CYVETO", new StringContent(
            JsonSerializer.Serialize(new { Headline = headline, OutageType = type, EffectiveFrom = DateTime.Now.AddHours(-1), EffectiveTo = DateTime.Now.AddHours(2) }))).Result.EnsureSuccessStatusCode();

        [Fact]
        public void CYV_1_RestoresTheStoredSignIn()
        {
            var phone = new Phone();
            // Quit ends this run. The second Phone is built on the same Device, so it starts with
            // whatever the first run stored.
            phone.Do(SignIn(Alice, AlicePassword)).Quit();

            // A home screen with no login prompt shows that the saved sign-in was picked up at
            // launch.
            var again = new Phone(phone.Device).Quit();

            Assert.StartsWith("== Home ==", again);
            Assert.DoesNotContain("Log in to MyAccount", again);
        }

        [Fact]
        public void CYV_2_SignInWithCustomerReference()
        {
            // The steps try an unknown email, then the reference with a wrong password, dismiss
            // the error with "answer OK", then retype the right password.
            var screen = Run("type 3 nobody@example.org", "type 4 Water#2024", "tap Log in", "type 3 12345678", "type 4 Wrong#2024", "tap Log in",
                "answer OK", "type 4 Water#2024", "tap Log in");

            Assert.Contains("[Customer reference number] = 12345678", After(screen, "type 3 12345678"));
            Assert.Contains("The user name or password is incorrect.", After(screen, "answer OK"));
            Assert.Contains("== Home ==", After(screen, "tap Log in"));
        }

        [Fact]
        public void CYV_3_SignInWithEmail()
        {
            var screen = Run(SignIn(Alice, AlicePassword));

            // \s+ lets the numbered transcript lines sit on separate lines, so the name must be
            // the item straight after the menu.
            Assert.Matches("== Home ==\\s+1\\. \\(menu\\)\\s+2\\. Mrs A Walker", After(screen, "tap Log in"));
        }

        [Fact]
        public void CYV_4_Register()
        {
            // The type and pick numbers select items of the numbered screen listing, as the "N."
            // prefixes in other assertions show. The confirm password goes in field 21 with the
            // same value as field 19.
            var screen = Run("tap Register", "type 2 87654321", "type 4 Carter", "type 6 NB3 4DW", "type 8 07700900789", "type 10 ben.carter@example.org",
                "type 19 Brook#2024", "type 21 Brook#2024", "wait 1500", "tap Register", "answer Yes");

            Assert.Contains("Thank you for registering", screen);
            Assert.Contains("Mr B Carter", After(screen, "answer Yes"));
            // The welcome mail line must contain both the word "welcome" and the new reference
            // number.
            WaitForLine("[mail] To ben.carter@example.org", "welcome", "87654321");
        }

        [Fact]
        public void CYV_5_ForgottenPassword()
        {
            var phone = new Phone().Do("tap Forgotten password?", "type 3 dan.price@example.org", "tap Send link");
            // The six-digit reset code is taken from the end of the reset mail line and typed back
            // into the app.
            var code = Regex.Match(WaitForLine("[mail] To dan.price@example.org", "reset code"), @"\d{6}$").Value;

            // The same phone carries on through the reset form and then signs in with the new
            // password, so the last "tap Log in" proves the new password works.
            var screen = phone.Do($"type 6 {code}", "tap Continue", "type 2 Price", "type 3 NB5 6GH", "type 10 Stream#2025", "type 12 Stream#2025", "tap Reset",
                "wait 3000").Do(SignIn("dan.price@example.org", "Stream#2025")).Quit();

            Assert.Contains("Mr D Price", After(screen, "tap Log in"));
        }

        [Fact]
        public void CYV_6_HomeDashboard()
        {
            // Type 2 is the kind that lets the customer in and shows the headline on the home
            // page; type 1 in CYV_22 is the kind that stops sign-in.
            PostOutage(2, "Planned work on Sunday night");
            try
            {
                var home = After(Run(SignIn(Alice, AlicePassword)), "tap Log in");

                Assert.Contains("<web: Planned work on Sunday night>", home);
                Assert.Contains("3 River View, Northbrook Park, Northbrook, NB1 2AB", home);
                // The balance sits on the numbered line after its label, whatever number that line
                // has.
                Assert.Matches("Your balance\\s+\\d+\\. £84\\.50", home);
                Assert.Contains("(My meter)", home);
                Assert.DoesNotContain("(Apply for meter)", home);
            }
            finally
            {
                // Every outage is deleted even when an assertion failed, so later jobs do not run
                // under this notice.
                Http.DeleteAsync(ApiUri + "/operator/outages").Result.EnsureSuccessStatusCode();
            }
        }

        [Fact]
        public void CYV_7_LogOut()
        {
            var phone = new Phone();
            phone.Do(SignIn(Alice, AlicePassword)).Quit();
            // The access token is read from the stored "oauth_token" preference before logging
            // out, so it can be tried against the API afterwards.
            var token = JsonDocument.Parse(phone.Preference("oauth_token")).RootElement.GetProperty("access_token").GetString();

            var screen = new Phone(phone.Device).Do("tap menu", "tap Log out", "wait 1000").Quit();

            Assert.Contains("Log in to MyAccount", After(screen, "tap Log out"));
            // A 401 for the old token shows that logging out ended the token on the server, not
            // only on the phone.
            Assert.Equal(HttpStatusCode.Unauthorized, Http.Send(Bearer(HttpMethod.Get, "/api/v1/MyAccount/CustomerDetails", token)).StatusCode);
        }

        [Fact]
        public void CYV_8_SwitchAccount()
        {
            // With adds the listed steps to the sign-in script. The account tapped here is the
            // second of the two accounts, and the menu then names it.
            var screen = Run(With(SignIn(Alice, AlicePassword), "tap menu", "tap Switch account", "tap Account 1001", "tap menu"));

            Assert.Contains("- Account 2001 | 3 River View, NB1 2AB | Your balance | £84.50", After(screen, "tap Switch account"));
            Assert.Contains("14 Mill Lane, Upper Brook, Northbrook, NB2 7QT", After(screen, "tap Account 1001"));
            Assert.Contains("- Switch account (1001)", After(screen, "tap menu"));
        }

        [Fact]
        public void CYV_9_AccountDetails()
        {
            // Item 25 is tapped and item 20 edited to a new email. The change is then confirmed,
            // and the page is reopened to cancel the pending change. The waits give each server
            // round trip time to finish.
            var screen = Run(With(SignIn(Alice, AlicePassword), "tap menu", "tap Account details", "tap 25", "tap 20", "type 20 alice.new@example.org",
                "tap Done", "wait 1500", "tap Confirm details", "wait 2500", "tap menu", "tap Account details", "tap Cancel the change", "wait 2500"));

            // The verify mail going to the new address shows the change reached the server before
            // it was cancelled.
            WaitForLine("[mail] To alice.new@example.org", "verify-email");
            var reopened = After(screen, "tap Account details");
            Assert.Contains("07700 900123", reopened);
            Assert.Contains("Thanks for letting us know your email address is changing", reopened);
            Assert.Contains("Paperless", reopened);
            // A fresh token is taken with the reference number. After the cancel, the server
            // returns the literal JSON "null" for the pending email.
            Assert.Equal("null", Http.Send(Bearer(HttpMethod.Get, "/api/v1/MyAccount/RetrievePendingEmail?email=&accountId=A1000001", Token("12345678", AlicePassword))).Content.ReadAsStringAsync().Result);
        }

        [Fact]
        public void CYV_10_BillsAndPaymentsHub()
        {
            var hub = After(Run(With(SignIn(Alice, AlicePassword), "tap Bills & payments")), "tap Bills & payments");

            Assert.Contains("Please pay £84.50 by", hub);
            // The due date is 14 days from today, written in the current culture as the app shows
            // it.
            Assert.Contains(DateTime.Today.AddDays(14).ToString("dd MMMM yyyy", CultureInfo.CurrentCulture), hub);
            Assert.Contains("(My bills)", hub);
            Assert.Contains("(Payment history)", hub);
        }

        [Fact]
        public void CYV_11_BillPdf()
        {
            var phone = new Phone();
            // After "answer Allow" the bill is tapped again before the wait, and the opened file
            // is read from disk afterwards.
            var screen = phone.Do(SignIn(Alice, AlicePassword)).Do("tap Bills & payments", "tap My bills", "tap 10", "answer Allow", "tap 10", "wait 1000").Quit();

            Assert.Contains("- " + DateTime.Today.AddDays(-14).ToString("dd MMM yyyy", CultureInfo.CurrentCulture), After(screen, "tap My bills"));
            // The saved PDF path is taken from the "[document]" line of the transcript for bill
            // B2001-02.
            var pdf = Regex.Match(screen, @"\[document\] Your bill: (.+B2001-02\.pdf) \(").Groups[1].Value;
            // File.ReadAllText only works because the file is on disk, so this checks a real PDF
            // was written, not just that a line was shown.
            Assert.StartsWith("%PDF-1.4", File.ReadAllText(pdf));
            Assert.Contains("(Your water bill B2001-02) Tj", File.ReadAllText(pdf));
        }

        [Fact]
        public void CYV_12_PaymentHistory()
        {
            var history = After(Run(With(SignIn(Alice, AlicePassword), "tap Bills & payments", "tap Payment history")), "tap Payment history");

            // The two payments must be on adjacent numbered lines in this order, each with a date
            // and amount.
            Assert.Matches(@"- \d\d \w+ \d{4} \| £60\.00\s+\d+\. - \d\d \w+ \d{4} \| £142\.30", history);
        }

        [Fact]
        public void CYV_13_DirectDebit()
        {
            // The unmetered customer sets up Direct Debit: name, account number, three sort code
            // parts, then frequency and payment day are picked. The 6-second wait lets the
            // submission finish before the transcript is taken.
            var screen = Run(With(SignIn(Carol, CarolPassword), "tap Bills & payments", "tap Direct Debit", "type 8 Carol Hughes", "type 10 87654321",
                "type 12 20", "type 14 00", "type 16 15", "pick 18 Monthly", "pick 20 15", "tap Confirm details", "answer Yes", "wait 6000"));

            Assert.Contains("You are about to change your payment plan to pay monthly by Direct Debit.", After(screen, "pick 20 15"));
            Assert.Contains("Your first payment will be £", After(screen, "pick 20 15"));
            // The server records both the bank account, shown only by its last four digits, and
            // the new plan for contract C4001.
            WaitForLine("[bank] 11223344: account ending 4321 for contract C4001");
            WaitForLine("[direct debit] 11223344 contract C4001: Unmetered Monthly by Direct Debit");
            Assert.Contains("== My bills & payments ==", After(screen, "wait 6000"));
        }

        [Fact]
        public void CYV_14_Payment()
        {
            var screen = Run(With(new[] { "tap menu", "tap Pay now", "back" }, With(SignIn(Alice, AlicePassword), "tap Bills & payments", "tap Make a payment")));

            // Pay now from the menu opens the web page, and "back" returns to the app.
            Assert.Contains($"<web: {ApiUri}/pay-now>", After(screen, "tap Pay now"));
            var form = After(screen, "tap Make a payment");
            Assert.Contains($"action=\"{ApiUri}/my-account/make-a-payment\"", form);
            // The hidden accessToken and scheduleId are scraped from the form HTML and posted
            // straight to the form action, as a browser would post them.
            var fields = new FormUrlEncodedContent(new Dictionary<string, string>
            {
                ["accessToken"] = Regex.Match(form, "name=\"accessToken\" value=\"(\\w+)\"").Groups[1].Value,
                ["scheduleId"] = Regex.Match(form, "name=\"scheduleId\" value=\"(\\d+)\"").Groups[1].Value
            });
            // The payment page must name the signed-in account and its balance, which shows the
            // scraped token and schedule are accepted together.
            Assert.Contains("Account 12345678, 3 River View: balance £84.50.", Http.PostAsync(ApiUri + "/my-account/make-a-payment", fields).Result.Content.ReadAsStringAsync().Result);
        }

        [Fact]
        public void CYV_15_SubmitMeterReading()
        {
            var screen = Run(With(SignIn(Alice, AlicePassword), "tap My meter", "type 3 790", "tap Submit", "answer OK"));

            Assert.Contains("Your water meter reading has been submitted.", After(screen, "tap Submit"));
            // The new reading of 790 must be listed just above the previous actual reading of 745.
            Assert.Matches(@"8\. - \d\d \w+ \d{4} \| 790 \| Customer Reading\s+9\. - \d\d \w+ \d{4} \| 745 \| Actual", After(screen, "answer OK"));
            WaitForLine("[meter read] 12345678 meter NB19E04512: 790 accepted");
        }

        [Fact]
        public void CYV_16_ApplyForMeter()
        {
            var screen = Run(With(SignIn(Carol, CarolPassword), "tap Apply for meter", "pick 4 Detached", "pick 6 3", "type 14 07700 900456", "tap 19",
                "tap Submit meter application"));

            Assert.Contains("I wish to have a meter installed at 8 Orchard Close, Northbrook, Northbrook, NB4 5EF", After(screen, "tap Apply for meter"));
            Assert.Contains("Your application for a water meter was submitted successfully.", After(screen, "tap Submit meter application"));
            // The server line must hold the dwelling type, address, occupants and contact number
            // exactly as picked and typed in the app.
            WaitForLine("[meter application] CYVETO customer 11223344: Detached at 8 Orchard Close, NB4 5EF, 3 occupants, contact 07700 900456");
        }

        [Fact]
        public void CYV_17_ReportALeak() =>
            Assert.Contains($"[browser] {ApiUri}/report-a-leak", After(Run("tap Report a leak"), "tap Report a leak"));

        [Fact]
        public void CYV_18_Incidents()
        {
            // Incidents are readable without signing in. Each one shows as a list line and as its
            // full text.
            var incidents = After(Run("tap Incidents"), "tap Incidents");

            Assert.Contains("- Burst main in Northbrook Park | Our engineers are repairing a burst main", incidents);
            Assert.Contains("Our engineers are repairing a burst main on River View.", incidents);
            Assert.Contains("- Discoloured water in Upper Brook", incidents);
        }

        [Fact]
        public void CYV_19_HelpAndAdvice()
        {
            var screen = Run("tap Help & advice", "tap Meters", "tap How do I read my meter?");

            // The questions of the Meters topic must come straight under its heading and before
            // the next topic, Leaks.
            Assert.Matches("# Meters\\s+\\d+\\. - How do I read my meter\\?\\s+\\d+\\. # Leaks", After(screen, "tap Meters"));
            Assert.Contains("== Advice ==", After(screen, "tap How do I read my meter?"));
            Assert.Contains("Read the black numbers from left to right; ignore the red ones.", After(screen, "tap How do I read my meter?"));
        }

        [Fact]
        public void CYV_20_ContactUs()
        {
            // Each contact option is tapped in turn. After cuts the transcript at each tap to
            // check where that tap went: browser, number list, dialer and web view.
            var screen = Run("tap Contact us", "tap Chat", "tap Call us", "tap Billing & account line", "tap Twitter");

            Assert.Contains($"[browser] {ApiUri}/chat?entryPointId=1", After(screen, "tap Chat"));
            Assert.Contains("- Emergencies (24 hours) | 0345 600 1003", After(screen, "tap Call us"));
            Assert.Contains("[dialer] 0345 600 1001", After(screen, "tap Billing & account line"));
            Assert.Contains("<web: https://microblog.example/northbrookwater>", After(screen, "tap Twitter"));
        }

        [Fact]
        public void CYV_21_Enquiry()
        {
            var screen = Run("tap Contact us", "tap Send an enquiry", "type 2 Eve Stone", "type 3 NB1 2AB", "type 4 eve@example.org", "pick 8 My meter",
                "type 9 The meter cover is broken.", "wait 2500", "tap Send");

            // The two spaces after "from" are matched exactly as the server writes them.
            WaitForLine("[enquiry] CYVETO from  Eve Stone <eve@example.org>", "about My meter: The meter cover is broken.");
            Assert.Contains("== Contact us ==", After(screen, "tap Send"));
        }

        [Fact]
        public void CYV_22_OutageBlocksSignIn()
        {
            PostOutage(1, "My Account is closed for maintenance");
            try
            {
                // Run with no steps returns just the start screen, here the login page.
                var login = Run();

                Assert.Contains("<web: My Account is closed for maintenance>", login);
                // The login button being gone is what blocks sign-in during a type 1 outage.
                Assert.DoesNotContain("(Log in)", login);
            }
            finally
            {
                Http.DeleteAsync(ApiUri + "/operator/outages").Result.EnsureSuccessStatusCode();
            }
        }

        [Fact]
        public void CYV_23_RecordsTheInstallation()
        {
            var phone = new Phone();
            // Only starting and quitting the app must be enough for the installation to be
            // recorded.
            phone.Quit();

            // The installation_id preference kept on the phone must match the id in the server's
            // audit line.
            WaitForLine($"[audit] installation {phone.Preference("installation_id")}: northbrookwater-mobile");
        }

        [Fact]
        public void CYV_24_About()
        {
            var screen = Run("tap menu", "tap Privacy policy", "tap menu", "tap Terms and conditions", "tap menu",
                "tap Version", "tap Version", "tap Version", "tap Version", "tap About");
            var about = After(screen, "tap About");

            // The build date shown on the About page is parsed exactly as dd/MM/yyyy HH:mm.
            var built = DateTime.ParseExact(Regex.Match(about, @"Build Date:\s+\d+\. (.+)").Groups[1].Value.Trim(), "dd/MM/yyyy HH:mm", CultureInfo.InvariantCulture);
            // The third version part is the build's whole days since 1 January 2019, padded to
            // four digits. For example, a build on 1 January 2024 is 1826 days on, giving
            // "1.0.1826". Line breaks are switched to Environment.NewLine to match the transcript
            // on any platform.
            Assert.Contains($"Version:\r\n  3. 1.0.{(built.Date - new DateTime(2019, 1, 1)).TotalDays:0000}".Replace("\r\n", Environment.NewLine), about);
            Assert.Contains($"({ApiUri}/)", about);
            Assert.Contains($"<web: {ApiUri}/privacy-cookie-policy#mainContent>", After(screen, "tap Privacy policy"));
            Assert.Contains($"<web: {ApiUri}/terms-and-conditions#mainContent>", After(screen, "tap Terms and conditions"));
        }

        [Fact]
        public void CYV_9_APhoneNumberTypedInThreeGroupsKeepsAllItsDigits()
        {
            // A number typed in three groups must keep all its digits. The field shows it as two
            // groups.
            var screen = Run(With(SignIn(Carol, CarolPassword), "tap menu", "tap Account details", "tap + Add new phone number", "type 16 01632 960 123"));

            Assert.Contains("[Enter a phone number] = 01632 960123", After(screen, "type 16 01632 960 123"));
        }

        [Fact]
        public void CYV_13_ChangingThePaymentDayQuotesForTheNewDay()
        {
            // The same setup as CYV_13, but the payment day is picked twice so the quote is seen
            // for both days.
            var screen = Run(With(SignIn(Carol, CarolPassword), "tap Bills & payments", "tap Direct Debit", "type 8 Carol Hughes", "type 10 87654321",
                "type 12 20", "type 14 00", "type 16 15", "pick 18 Monthly", "pick 20 15", "pick 20 1"));

            Assert.Matches(@"The first payment will be taken on 15 \w+ \d{4}\.", After(screen, "pick 20 15"));
            // Picking day 1 after day 15 must change the quoted first payment date to the 1st.
            Assert.Matches(@"The first payment will be taken on 01 \w+ \d{4}\.", After(screen, "pick 20 1"));
        }

        [Fact]
        public void CYV_21_AnEnquiryOpenedAgainOffersItsTopics()
        {
            // Leaving the enquiry form and opening it again must still offer its topics, so a
            // topic can be picked the second time.
            var screen = Run("tap Contact us", "tap Send an enquiry", "back", "tap Send an enquiry", "pick 8 Moving home");

            // The picker shows the chosen topic in braces once it is set.
            Assert.Contains("{Select enquiry topic: Moving home}", After(screen, "pick 8 Moving home"));
        }

        /// <summary>
        /// Gets a token by the password grant with the reference number as user name. The password
        /// is escaped because it holds "#", which would otherwise break the form body.
        /// </summary>
        static string Token(string reference, string password) => JsonDocument.Parse(Http.PostAsync(ApiUri + "/api/v1/Auth/Token", new StringContent(
                $"grant_type=password&client_id=northbrookwater-mobile&client_secret=northbrookwater-mobile-secret&username={reference}&password={Uri.EscapeDataString(password)}"))
            .Result.Content.ReadAsStringAsync().Result).RootElement.GetProperty("access_token").GetString();

        /// <summary>
        /// Builds a request to ApiUri with a bearer Authorization header, so a test can call the
        /// API as the customer.
        /// </summary>
        static HttpRequestMessage Bearer(HttpMethod method, string path, string token) =>
            new HttpRequestMessage(method, ApiUri + path) { Headers = { Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("bearer", token) } };

        [Fact]
        public void CYV_21_AnEnquiryThatCannotBeSentIsNotReportedAsSent()
        {
            // The network is switched off after the form is filled and before Send, so only the
            // send itself meets the missing connection.
            var sent = After(Run("tap Contact us", "tap Send an enquiry", "type 2 Eve Stone", "type 3 NB1 2AB", "type 4 eve@example.org", "pick 8 My meter",
                "type 9 The meter cover is broken.", "wait 2500", "network off", "tap Send", "wait 1000"), "tap Send");

            Assert.Contains("!! No internet connection", sent);
            // Both checks together mean the failure must be shown and the sent message must not
            // be.
            Assert.DoesNotContain("your enquiry has been successfully sent", sent);
        }
    }
}
