/*
 * Drives the app through whole user jobs: each test feeds screen commands to Phone.Run against a
 * gateway process started for that test, then checks the printed screen text and the gateway's
 * console lines. xUnit makes a new instance for each test, so each test gets its own gateway,
 * killed in Dispose. Run starts on a new device folder. RunAgain keeps the folder of the run
 * before it, so a PIN or a device registration made in the first run carries over, and it can open
 * a chosen page first.
 */
using System;
using System.IO;
using System.Linq;
using MobileApp;
using SkiaSharp;
using Xamarin.Forms;
using Xunit;
using Xunit.Abstractions;

// The jobs as a user does them, from the host's first page: the app on the console device, against the stand-in gateway.
// Pages that no page of the app opens (the notifications list, the test page) are shown as the first page of a second
// start on the same device.
public class JobTests : IDisposable
{
    // The seeded customer 4101P with two accounts; a first log-in on a device offers a PIN, declined here.
    static readonly object[] LogIn = { "type 4 4101P", "type 6 Secret#2024", "tap 7", "answer NoText", "tap SkipWalkthroughText" };
    /// <summary>
    /// The log-in followed by picking account 41010001 from the list; most jobs below start from
    /// here.
    /// </summary>
    static readonly object[] Home = Steps(LogIn, "tap Home (41010001)");
    readonly ITestOutputHelper log;
    /// <summary>
    /// Started in the field initializer, so a gateway that fails to start fails the test before its
    /// body runs; tests that need an unreachable server kill it early.
    /// </summary>
    readonly Gateway gateway = new Gateway();

    public JobTests(ITestOutputHelper log) => this.log = log;

    public void Dispose() => gateway.Dispose();

    /// <summary>
    /// Passing true gives a new device folder, so nothing stored by an earlier test is seen.
    /// </summary>
    string Run(params object[] commands) => Phone.Run(gateway, log, true, commands);

    /// <summary>
    /// Passing false reuses the folder of the previous run in this test; a null firstPage keeps the
    /// page the app picks itself.
    /// </summary>
    string RunAgain(Func<Page> firstPage, params object[] commands) => Phone.Run(gateway, log, false, firstPage, commands);

    /// <summary>
    /// Returned as a function so the command is built only when the screen reads it, after the
    /// earlier commands have made the gateway send its text. gateway.Code waits for the count-th
    /// "[sms]" line and takes its last word; if none comes in time, the input ends there.
    /// </summary>
    Func<string> Code(string command, int count = 1) => () => command + " " + gateway.Code(count);

    /// <summary>
    /// Appends the steps to a copy, so the shared LogIn and Home arrays stay unchanged.
    /// </summary>
    static object[] Steps(object[] before, params object[] steps) => before.Concat(steps).ToArray();

    [Fact]
    public void ENG_1_LogIn_ListsTheCustomersAccounts()
    {
        // The wrong password goes first, then the whole log-in, so one run shows both the refusal
        // and the account list.
        var screen = Run(Steps(new object[] { "type 4 4101P", "type 6 wrong", "tap 7" }, LogIn));

        Assert.Contains("[toast Error] ERRORTEXT: The customer number or the password is wrong.", screen);
        Assert.Contains("- Ana Lima - Home (41010001) | 161.90", screen);
        Assert.Contains("- Ana Lima - Shop (41010002) | 131.42", screen);
    }

    [Fact]
    public void ENG_2_PinCreatedAtFirstLogIn_OpensTheNextStart()
    {
        // The pad's keys 1 … 4 are the lines 3 … 6.
        var pin = new object[] { "tap 3", "tap 4", "tap 5", "tap 6" };
        // The PIN is typed twice, once to set it and once to confirm it.
        Run(Steps(new object[] { "type 4 4101P", "type 6 Secret#2024", "tap 7", "answer YesText" }, Steps(pin, pin)));

        // Same device: "show" prints the first page, four taps of key 1 give a wrong PIN, the
        // error is acknowledged, then the right PIN is typed.
        var screen = RunAgain(null, Steps(new object[] { "show", "tap 3", "tap 3", "tap 3", "tap 3", "answer OkText" }, pin));

        Assert.Contains("!! The PIN is wrong.", screen);
        // Only the text after the last key of the right PIN is searched, so the account list must
        // be opened by that PIN.
        Assert.Contains("== CustomerAccountListPage ==", screen.Substring(screen.LastIndexOf("> tap 6")));
    }

    [Fact]
    public void ENG_3_SignUp_WithTheTextedCode_LogsIn()
    {
        var screen = Run("tap 9", "type 2 5202P", "type 3 99887766", "tap 4", "wait 2000", Code("type 5"), "tap 6", "wait 2000",
            "type 7 Omar2025x", "type 8 Omar2025x", "type 9 omar@example.org", "tap 10", "wait 3000", "answer NoText", "tap SkipWalkthroughText");

        Assert.Contains("[sms] To 0099887766", gateway.Line("[sms]"));
        Assert.Contains("== DashboardText ==", screen);
        Assert.Contains("Omar Said", screen);
    }

    [Fact]
    public void ENG_3_SignUp_OpensWhenTheConfigurationDidNotLoad()
    {
        // With the gateway killed before the run, nothing can be loaded from it, yet sign-up must
        // still open.
        gateway.Dispose();

        var screen = Run("tap 9");

        Assert.Contains("== SignupText ==", screen.Substring(screen.LastIndexOf("> tap 9")));
    }

    [Fact]
    public void ENG_3_SignUp_SendCodeTappedAgainWhileSending_TextsOnce()
    {
        // Send-code is tapped three times in a row, then the run waits for any late answers.
        var screen = Run("tap 9", "type 2 5202P", "type 3 99887766", "tap 4", "tap 4", "tap 4", "wait 3000");

        // Split gives one more piece than there are matches, so 2 means the toast appeared exactly
        // once.
        Assert.Equal(2, screen.Split("[toast Info] INFOTEXT: OTPSendTo").Length);
    }

    [Fact]
    public void ENG_4_ForgotPassword_ResetThroughTheTextedCode()
    {
        var screen = Run("tap 8", "type 4 4101P", "tap 5", "wait 2000", "tap 6", "wait 2000", Code("type 10"), "tap 11", "wait 3000",
            "type 2 Better#2025", "type 4 Better#2025", "tap 5", "wait 2000", "type 4 4101P", "type 6 Better#2025", "tap 7", "answer NoText", "tap SkipWalkthroughText");

        Assert.Contains("[sms] To 0091234567", gateway.Line("[sms]"));
        Assert.Contains("== CustomerAccountListPage ==", screen);
    }

    [Fact]
    public void ENG_5_ChangePassword_FromTheSettings()
    {
        // A three-letter password is refused first and "back" leaves the message; the valid one is
        // then saved, the user logs out and logs in with it.
        var screen = Run(Steps(Home, "tap 3", "tap ChangePasswordText", "type 3 Secret#2024", "type 5 abc", "type 7 abc", "tap 8", "back",
            "type 5 Better#2025", "type 7 Better#2025", "tap 8", "tap menu", "tap LogoutText", "type 4 4101P", "type 6 Better#2025", "tap 7"));

        Assert.Contains("MinLengthText", screen);
        Assert.Contains("[toast Success] SUCCESSTEXT: Your password was changed.", screen);
        // Searching after the last place the new password was typed checks that the log-in with it
        // reached the account list.
        Assert.Contains("== CustomerAccountListPage ==", screen.Substring(screen.LastIndexOf("Better#2025")));
    }

    [Fact]
    public void ENG_6_PickAccountThenSite_ShowsThatSitesUsage()
    {
        // Uses the second account, so the site list must follow that choice.
        var screen = Run(Steps(LogIn, "tap Shop (41010002)", "tap menu", "tap UsageDetailsText", "tap SHOP-1"));

        Assert.Contains("== DashboardText ==", screen);
        Assert.Contains("- SHOP-1 | 4 Souq Street, Mutrah", screen);
        Assert.Contains("Peak: ", screen.Substring(screen.LastIndexOf("> tap SHOP-1")));
        Assert.Contains("= 518)", screen.Substring(screen.LastIndexOf("> tap SHOP-1")));
    }

    [Fact]
    public void ENG_7_Dashboard_BalanceAndLatestInvoiceDownloaded()
    {
        var screen = Run(Steps(Home, "tap ViewInvoiceText", "answer Allow"));

        Assert.Contains("AmountDueText (EUR)", screen);
        Assert.Contains("293.32", screen);
        // Substring(10) drops "[browser] " and keeps the file URL; Single fails the test unless
        // exactly one such line was printed.
        var file = screen.Split('\n').Single(l => l.StartsWith("[browser] file://")).Substring(10).Trim();
        Assert.StartsWith("%PDF", File.ReadAllText(new Uri(file).LocalPath));
    }

    [Fact]
    public void ENG_8_Usage_ASelectedColumnShowsItsMonth()
    {
        // The column twelve months back, named with the current culture's month abbreviation.
        var month = DateTime.Today.AddMonths(-12).ToString("MMM yyyy");

        // The first tap selects a column and its label gains a "*"; the starred label is then
        // tapped again.
        var screen = Run(Steps(Home, "tap menu", "tap UsageDetailsText", "tap HOME-1", "tap Peak: " + month, "tap * Peak: " + month));

        // From the first column tap onward, the month's total and the starred column's value must
        // show.
        var selected = screen.Substring(screen.IndexOf("> tap Peak: "));
        Assert.Contains("TotalMonthUsageText " + month, selected);
        Assert.Contains("(* Peak: " + month + " = 180)", selected);
        Assert.Contains("DataPointSelectionText", screen.Substring(screen.LastIndexOf("> tap * Peak: ")));
    }

    [Fact]
    public void ENG_9_Statements_ByMonth_AnInvoiceOpens()
    {
        // Last month's full name in the invariant culture, for the month heading of the statement
        // list.
        var month = DateTime.Today.AddMonths(-1).ToString("MMMM yyyy", System.Globalization.CultureInfo.InvariantCulture);

        // Opens a payment line, then an invoice; "answer Allow" grants the permission asked before
        // the file opens.
        var screen = Run(Steps(Home, "tap menu", "tap MyStatementsText", "tap Payment, thank you", "tap Electricity", "answer Allow"));

        Assert.Contains("CurrentBalanceText", screen);
        Assert.Contains("# " + month, screen);
        Assert.Contains("Payment, thank you | -", screen);
        Assert.Contains("[browser] file://", screen);
    }

    [Fact]
    public void ENG_10_PayNow_TheSignedGatewayPageDeclines()
    {
        var screen = Run(Steps(Home, "tap PayNowText", "tap PaymentProviderCyberSourceText"));

        Assert.Contains("[toast Error] ERRORTEXT: The card payment was declined.", screen);
        // The gateway logs the customer, amount and currency of the attempt together with its
        // outcome.
        Assert.Contains("declined", gateway.Line("[pay] 4101P 293.32 EUR"));
    }

    [Fact]
    public void ENG_11_QuickPay_OverdueAmountAfterTheTextedCode()
    {
        var screen = Run("tap 10", "type 2 5202P", "tap 3", "wait 2000", "type 8 99887766", "tap 9", "wait 2000", Code("type 10"), "tap 11", "wait 4000", "tap 1", "show");

        Assert.Contains("[EnterAmountText] = 278.24", screen);
        Assert.Contains("[toast Error] ERRORTEXT: The card payment was declined.", screen);
        Assert.Contains("[pay] quick pay 5202P 278.24 EUR", gateway.Line("[pay] quick pay"));
    }

    [Fact]
    public void ENG_12_RecurringPayments_CardAndSchedule()
    {
        var screen = Run(Steps(Home, "tap menu", "tap RecurringPaymentsText"));

        Assert.Contains("************1111", screen);
        Assert.Contains("08/29", screen);
        // The next payment day is the 25th of the current month.
        Assert.Contains("25-" + DateTime.Today.ToString("MMM-yyyy", System.Globalization.CultureInfo.InvariantCulture), screen);
    }

    [Fact]
    public void ENG_13_MyAccount_DetailsUpdated()
    {
        var screen = Run(Steps(Home, "tap menu", "tap MyAccountText", "tap AccountDetailsText", "type 4 ana.lima@example.org", "tap SubmitText"));

        // The form opens filled from the account, so the address shows before any edit.
        Assert.Contains("[] = 12 Harbour Road", screen.Substring(screen.LastIndexOf("> tap AccountDetailsText")));
        Assert.Contains("[toast Success] SUCCESSTEXT: Your details were updated.", screen);
        Assert.Contains("ana.lima@example.org", screen.Substring(screen.LastIndexOf("== MyAccountText ==")));
        // The phone shows as "00", a space and the digits, at the end of its line.
        Assert.Contains(". 00 91234567" + Environment.NewLine, screen.Substring(screen.LastIndexOf("== MyAccountText ==")));
    }

    [Fact]
    public void ENG_14_InstantInvoice_MeterReadWithAPhoto()
    {
        // A blank 1600 by 1200 PNG in a new temporary folder is the meter photo.
        var photo = Path.Combine(Directory.CreateTempSubdirectory("engage-photo").FullName, "meter.png");
        using (var bitmap = new SKBitmap(1600, 1200))
        using (var image = SKImage.FromBitmap(bitmap))
        using (var png = image.Encode(SKEncodedImageFormat.Png, 100))
            File.WriteAllBytes(photo, png.ToArray());

        var screen = Run(Steps(Home, "tap menu", "tap InstantInvoiceText", "type 7 9000", "tap 8", "answer Allow", "answer " + photo, "tap 10"));

        Assert.Contains("[toast Success] SUCCESSTEXT: Read 9000 accepted", screen);
        Assert.Contains("[read] 4101P HOME-1: 9000", gateway.Line("[read]"));
        // Exactly one JPEG must be saved under the device folder, and its width of 800 is half of
        // 1600, so the photo was scaled down.
        var taken = Directory.GetFiles(Environment.GetEnvironmentVariable("FORMSDEVICE_HOME"), "*.jpg", SearchOption.AllDirectories).Single();
        Assert.Equal(800, SKBitmap.Decode(taken).Width);
    }

    [Fact]
    public void ENG_15_ContactUs_ServiceRequestWithACopyByMail()
    {
        var screen = Run(Steps(Home, "tap menu", "tap ContactUsText", "pick 12 Meter", "type 14 The meter display is blank", "tap SubmitText"));

        Assert.Contains("(+968 2400 0000)", screen);
        Assert.Contains("[toast Success] SUCCESSTEXT: Your request SR-", screen);
        Assert.Contains("The meter display is blank", gateway.Line("[mail] To ana@example.org"));
    }

    [Fact]
    public void ENG_16_Notifications_ReadOneAfterTheDeviceRegistered()
    {
        // The pushed payload's badge of 3 must reach the screen, and the gateway must log a
        // registration for the customer.
        Assert.Contains("[badge] 3", Run(Steps(Home, "push {\"badge\":\"3\"}")));
        Assert.Contains("Register", gateway.Line("[push] 4101P"));

        // Same device folder, with the notifications list as the first page; a notification is
        // opened, closed, and the screen printed again.
        var screen = RunAgain(() => new NavigationPage(new NotificationsListPage()), "tap Planned works", "back", "show");

        Assert.Contains("The supply in Qurum is interrupted", screen);
    }

    [Fact]
    public void ENG_17_Menu_LogOutEndsTheSession()
    {
        var screen = Run(Steps(Home, "tap 3", "tap ChooseLanguageText", "answer CancelText", "tap menu", "tap LogoutText"));

        Assert.Contains("!! answer: English (en-GB) | Arabic (ar-AE) | CancelText", screen);
        Assert.Contains("== LoginPage ==", screen.Substring(screen.LastIndexOf("> tap LogoutText")));
        // A new credentials service must find no auth token after the logout.
        Assert.Null(new Engage.CredentialsService().AuthToken);
    }

    [Fact]
    public void ENG_18_AnErrorIsLogged()
    {
        // Standard error is captured while the gateway is down, so the failed log-in's error must
        // be written there.
        var errors = new StringWriter();
        var standardError = Console.Error;
        Console.SetError(errors);
        gateway.Dispose();
        try
        {
            Run("type 4 4101P", "type 6 Secret#2024", "tap 7");
        }
        finally
        {
            // Restored in finally so later output goes to the real standard error even if Run
            // throws.
            Console.SetError(standardError);
        }

        Assert.Contains("MethodName=LoginPage", errors.ToString());
    }

    [Fact]
    public void ENG_19_TestPage_AsksTheGatewayForTheCustomer()
    {
        var screen = RunAgain(() => new TestPage(), "type 5 4101P", "tap 6");

        // The page looks for another company's customers: the gateway's answer for 4101P (company CALSAREN) is refused.
        Assert.Contains("[toast Error] ERRORTEXT: errNoOverdue", screen);
    }
}
