using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using MobileApp;
using MobileApp.Services;
using ValtaTra.Engage.Models;
using ValtaTra.Engage.Models.Mobile;
using Xunit;
using Xunit.Abstractions;
using Config = ValtaTra.Engage.Models.Mobile.ClientSpecificConfiguration;

// The jobs as a user does them: the app on the console device, its gateway a stand-in on 127.0.0.1.
[Collection("App")]
public class JobTests : IDisposable
{
    static readonly string[] Login = { "type 4 ana", "type 6 Secret1", "tap 7" };
    readonly ITestOutputHelper log;
    readonly Gateway gateway;
    readonly Dictionary<string, Func<Gateway.Call, object>> answers = new Dictionary<string, Func<Gateway.Call, object>>
    {
        ["AuthenticateUser"] = call => new TokenProviderResponse { Token = "tok-" + call.Parameters["OSSLogin"] },
        ["GetUserDetails"] = call => new User { PartyCode = "P100", AccountName = "Ana Lima" },
        ["GetCustAccounts"] = call => new CustomerAccounts { AccountsList = { new CustomerAccount { AccountId = 7, AccountNo = "A7" } } },
        ["GetAuthenticatedConfiguration"] = call => new AuthenticatedConfiguration
        {
            CurrencyFormat = "N3",
            Payments = new Config.Payments { RENREBEX = new Config.RENREBEXPaymentsConfiguation { MobileHandlerUrl = "http://127.0.0.1/pay" } }
        },
        ["GetCustFinanceDet"] = call => new Invoice { TotalBalance = "1234.5", InvoiceAmount = "99", CurrencyCode = "OMR", InvoiceNumber = "INV1", InvoiceDate = new DateTime(2024, 3, 5) },
    };

    [ModuleInitializer]
    internal static void Device()
    {
        var home = Path.Combine(Path.GetTempPath(), "engage-tests-" + Guid.NewGuid().ToString("N"));
        Environment.SetEnvironmentVariable("PLUGIN_SETTINGS_FILE", Path.Combine(home, "settings.json"));
        Environment.SetEnvironmentVariable("FORMSDEVICE_HOME", home);
        Environment.SetEnvironmentVariable("ENGAGE_SOAP_URL", "http://127.0.0.1:9/PortalGateway.svc");
        Environment.SetEnvironmentVariable("ENGAGE_QUICKPAY_URL", "http://127.0.0.1:9/quickpay");
        System.Globalization.CultureInfo.DefaultThreadCurrentCulture = System.Globalization.CultureInfo.InvariantCulture;
    }

    public JobTests(ITestOutputHelper log)
    {
        this.log = log;
        gateway = new Gateway(call =>
        {
            var op = call.Action.Substring(call.Action.LastIndexOf('/') + 1);
            return new Message { IsAuthenticated = true, Payload = answers.TryGetValue(op, out var answer) ? answer(call) : new BaseModel { ResultCode = "SUCCESS" } };
        });
    }

    public void Dispose() => gateway.Dispose();

    /// <summary>The app runs the commands, on a fresh install unless told otherwise; what the screen showed comes back.</summary>
    string Run(string[] commands, bool freshInstall = true)
    {
        Xamarin.Forms.Internals.Ticker.SetDefault(null); // each run's device makes its own animation ticker
        FormsDevice.Device.Init("EngageTests");
        Plugin.Toasts.ToastNotification.Init();
        if (freshInstall)
        {
            Settings.ClearSettings();
            new CredentialsService().DeleteCredentials();
        }

        App.MobileApi = App.CreateMobileApi(gateway.Url);
        var screen = new StringWriter();
        Console.SetOut(screen);
        FormsDevice.Screen.Run(new App(), new StringReader(string.Join("\n", commands)), screen);
        log.WriteLine(screen.ToString());
        return screen.ToString();
    }

    static string[] Steps(params string[] steps) => steps;

    Gateway.Call Sent(string operation) => gateway.Calls.Last(c => c.Action.EndsWith("/" + operation));

    [Fact]
    public void ENG_1_LogIn_OpensTheDashboard_WithAmountsInTheCurrencyFormat()
    {
        var screen = Run(Login);

        var login = Sent("AuthenticateUser").Parameters;
        Assert.Equal(("ana", "Secret1"), (login["OSSLogin"], login["Password"]));
        Assert.Equal("tok-ana", Sent("GetCustFinanceDet").Token);
        // ENG-7: the balance in the configured format, the invoice date in the app's date format.
        Assert.Contains("1,234.500", screen);
        Assert.Contains("LatestInvoiceText - INV1", screen);
        Assert.Contains("05-Mar-2024", screen);
    }

    [Fact]
    public void ENG_1_RefusedLogIn_ShowsTheGatewaysReason_AndClearsThePassword()
    {
        answers["AuthenticateUser"] = call => new TokenProviderResponse { ErrorMessage = "Wrong password" };

        var screen = Run(Login);

        Assert.Contains("[toast Error] ERRORTEXT: Wrong password", screen);
        Assert.EndsWith("[PasswordText] =", screen.Split('\n').Last(l => l.Contains("[PasswordText]")).TrimEnd());
        Assert.DoesNotContain(gateway.Calls, c => c.Action.EndsWith("/GetUserDetails"));
    }

    [Fact]
    public void ENG_2_FirstLogInCreatesAPin_TheNextStartAsksForIt()
    {
        answers["AuthenticateUser"] = call => new TokenProviderResponse { Token = "tok-1", IsFirstLogin = true };
        var pin = Steps("tap 5", "tap 6", "tap 7", "tap 8");

        Run(Login.Concat(Steps("answer YesText")).Concat(pin).Concat(pin).ToArray());
        var created = Sent("PerformPINOperations").Parameters;
        Assert.Equal(("CREATE", "3456"), (created["Action"], created["NewPIN"]));

        var screen = Run(Steps("show").Concat(pin).ToArray(), freshInstall: false);
        var login = Sent("PerformPINOperations");
        Assert.Equal(("LOGIN", "3456", "tok-1"), (login.Parameters["Action"], login.Parameters["CurrentPIN"], login.Token));
        Assert.Contains("== DashboardText ==", screen);
    }

    [Fact]
    public void ENG_5_ChangePassword_ListsTheRulesAWeakPasswordFails()
    {
        var changePassword = Steps("tap 3", "tap 10", "type 3 Old1");

        var screen = Run(Login.Concat(changePassword).Concat(Steps("type 5 abc", "type 7 abc", "tap 8", "tap 2", "wait 700",
            "type 5 Abcdefg1", "type 7 Abcdefg1", "tap 8")).ToArray());

        Assert.Contains("• MinLengthText / • NumberText / • UpperCaseText /", screen);
        var sent = Sent("UpdateUserPassword").Parameters;
        Assert.Equal(("Old1", "Abcdefg1"), (sent["OldPassword"], sent["NewPassword"]));
    }

    [Fact]
    public void ENG_9_Statements_GroupedByMonth()
    {
        answers["GetCustTrans"] = call => new Statements
        {
            MonthItemValues = { new MonthGroup { MonthName = "Mar 2024", RunningBalance = "10.5" }, new MonthGroup { MonthName = "Feb 2024", RunningBalance = "3" } },
            StatementsList =
            {
                new Statement { Id = 3, MonthName = "Mar 2024", TranType = "InvoiceText", TranDate = "05/03/2024", TranAmount = "10.500", Descr = "Invoice 3" },
                new Statement { Id = 2, MonthName = "Feb 2024", TranType = "PaymentText", TranDate = "20/02/2024", TranAmount = "-7.500", Descr = "Payment" }
            }
        };

        var screen = Run(Login.Concat(Steps("tap 1", "tap 7")).ToArray());

        Assert.Contains("10.500", screen.Substring(screen.IndexOf("CurrentBalanceText")));
        Assert.Matches(@"# Mar 2024\s+\d+\. - 05/03/2024 \| Invoice 3 \| 10.500\s+\d+\. # Feb 2024\s+\d+\. - 20/02/2024 \| Payment \| -7.500", screen);
    }

    [Fact]
    public void ENG_10_Pay_HashesTheAmountThenOpensTheGatewayPage()
    {
        answers["GetPaymentInfo"] = call => new Invoice { TotalBalance = "12.5", InvoiceAmount = "12.5", OverdueAmount = "0", CurrencyCode = "OMR", InvoiceDueDate = new DateTime(2024, 4, 1) };
        answers["HashRequest"] = call => new HashResult { Input = "amount=" + call.Parameters["PaymentAmount"], Hash = "h1" };

        var screen = Run(Login.Concat(Steps("tap 12", "tap 17")).ToArray());

        var hash = Sent("HashRequest").Parameters;
        Assert.Equal(("12.5", "MIGS", "MOBILEAPP"), (hash["PaymentAmount"], hash["Gateway"], hash["PaymentPlatform"]));
        Assert.Contains("01-Apr-2024", screen);
        Assert.Contains("<web: http://127.0.0.1/pay?refPaymentInfo=amount%3D12.5&refSecure=h1>", screen);
    }

    [Fact]
    public void ENG_15_ContactUs_SendsTheChosenEnquiry()
    {
        answers["GetCompanyDetails"] = call => new ContactUsDetails { PhoneNumber = "24000000", Email = "care@example.org", Website = "example.org" };
        answers["GetLookupDetails"] = call => new Lookup
        {
            lookupItemValues = { new LookupListItem { Code = "BILL", Display = "Billing" }, new LookupListItem { Code = "METER", Display = "Meter" } }
        };

        var screen = Run(Login.Concat(Steps("tap 2", "pick 12 Meter", "type 14 The meter is broken", "tap 17")).ToArray());

        Assert.Equal(Constants.LookupCodes.Enquiry, Sent("GetLookupDetails").Parameters["LookupCode"]);
        var request = Sent("AddServiceReq").Parameters;
        Assert.Equal(("METER", "The meter is broken", "Y"), (request["RequestType"], request["RequestBody"], request["EmailCustCopy"]));
        Assert.Contains("24000000", screen);
    }

    [Fact]
    public void ENG_3_SignUp_WithTheOtpSentToTheMobile()
    {
        answers["GetCustomerCompany"] = call => new Lookup { lookupItemValues = { new LookupListItem { Code = "77", Display = "CALSAREN" } } };
        answers["GetCustOverDueQuickPay"] = call => new Lookup { lookupItemValues = { new LookupListItem { Display = "N" } } };
        answers["RegisterUser"] = call => new BaseModel { ResultCode = "SUCCESS", ResultMessage = "reg-token" };

        var screen = Run(Steps("tap 9", "type 2 1234P", "type 3 91234567", "tap 4", "wait 1500", "type 5 55555", "tap 6", "type 7 Abcdefg1", "type 8 Abcdefg1", "type 9 ana@example.org", "tap 10"));

        Assert.Equal(("1234P", "PG"), (Sent("GetCustomerCompany").Parameters["PartyID"], Sent("GetCustomerCompany").Parameters["Category"]));
        var otp = Sent("SendOtpQuickPay").Parameters;
        Assert.Equal(("77", "0091234567", "CALSAREN"), (otp["PartyId"], otp["MobileNo"], otp["CompanyCode"]));
        var password = Sent("UpdateUserPasswordUnAuth").Parameters;
        Assert.Equal(("Abcdefg1", "reg-token"), (password["NewPassword"], password["Token"]));
        Assert.Equal("1234P", Sent("AuthenticateUser").Parameters["OSSLogin"]);
        Assert.Contains("== DashboardText ==", screen);
    }

    [Fact]
    public void ENG_11_QuickPay_TheOverdueAmountAfterAnOtp()
    {
        answers["GetCustomerCompany"] = call => new Lookup { lookupItemValues = { new LookupListItem { Code = "77", Display = "CALSAREN" } } };
        answers["GetCustOverDueQuickPay"] = call => new Lookup { lookupItemValues = { new LookupListItem { Code = "P77", Display = "25.5" } } };

        var screen = Run(Steps("tap 10", "type 2 1234P", "tap 3", "wait 1500", "type 8 91234567", "tap 9", "wait 1500", "type 10 55555", "tap 11"));

        Assert.Equal(("OVER_DUE", "77"), (Sent("GetCustOverDueQuickPay").Parameters["LookupCode"], Sent("GetCustOverDueQuickPay").Parameters["param1"]));
        Assert.Equal(("P77", "55555"), (Sent("ValidateOTP").Parameters["PartyId"], Sent("ValidateOTP").Parameters["OTP"]));
        Assert.Contains("<web: http://127.0.0.1:9/quickpay?refPaymentInfo=" + System.Net.WebUtility.UrlEncode("<parameter name=\"PaymentAmount\">25.5</parameter>"), screen);
        Assert.Contains("&reqBy=QuickPay>", screen);
    }
}
