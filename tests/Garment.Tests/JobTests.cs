/*
 * Runs the app's user jobs end to end: each test prepares users, listings or sales through the
 * fixture's helpers, then drives the app with text commands. It checks the outcome in three ways:
 * the printed screen, the server's data read back through Call, and lines printed elsewhere, read
 * through WaitForLine. Run gives every run a new device home, starts the program and returns the
 * whole transcript, where each command appears echoed after "> ". After cuts that transcript down
 * to what followed a command's last appearance, so one screen can be read out of a long script.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using MobileApp.BLL;
using MobileApp.Forms;
using Xunit;
using Xunit.Abstractions;
using static GarmentFixture;

// The jobs as a user does them: the app started as hosts/Garment starts it, on a freshly installed console device,
// against the stand-in server.
public class JobTests
{
    /// <summary>
    /// Per-test xUnit output; Run writes every transcript to it, so a failing test's output shows
    /// everything the app printed.
    /// </summary>
    readonly ITestOutputHelper log;
    /// <summary>
    /// A new temp file for every test, since xUnit builds a new instance per test; it serves as the
    /// picked photo and is compared byte for byte with the image the server stored.
    /// </summary>
    readonly string photo = Path.GetTempFileName();

    public JobTests(ITestOutputHelper log)
    {
        this.log = log;
        // The server is up and the app pointed at it before the app starts.
        _ = Url;
        // Fixed content, so whatever Image returns can be checked against
        // File.ReadAllBytes(photo).
        File.WriteAllBytes(photo, new byte[] { 0xFF, 0xD8, 0xFF, 0xE0, 1, 2, 3 });
    }

    /// <summary>Starts the app on a new device, runs the commands and gives what the screen showed.</summary>
    string Run(IEnumerable<string> commands)
    {
        // A new temp directory on every call, so even the second Run of one test starts on a
        // device with nothing stored from the first.
        Environment.SetEnvironmentVariable("FORMSDEVICE_HOME", Directory.CreateTempSubdirectory("garment-tests").FullName);
        Garment.Program.Start();
        var screen = new StringWriter();
        // The commands are joined into one newline-separated input, one command per line, and
        // everything the app shows is written to screen.
        FormsDevice.Screen.Run(new App(), new StringReader(string.Join("\n", commands)), screen);
        log.WriteLine(screen.ToString());
        return screen.ToString();
    }

    /// <summary>
    /// The cast makes this call the IEnumerable overload; without it the string[] argument would
    /// bind to this same params overload and recurse forever.
    /// </summary>
    string Run(params string[] commands) => Run((IEnumerable<string>)commands);

    /// <summary>The screen printed after the last time the command was given.</summary>
    static string After(string screen, string command) => screen.Substring(screen.LastIndexOf("> " + command, StringComparison.Ordinal)).Split("\n> ")[0];

    [Fact]
    public void GAR_1_SignIn_AsksForTheTermsUntilAccepted_ThenOpensTheSignedInMenu()
    {
        // Terms not yet accepted, so signing in must stop at the terms page first.
        var user = NewUser(termsAccepted: false);

        // SignIn supplies the fixture's sign-in commands; accepting the terms and opening the menu
        // follow in the same run.
        var screen = Run(SignIn(user.Email).Concat(new[] { "tap I Agree", "tap menu" }));

        Assert.Contains("== Terms And Conditions ==", After(screen, "tap Signin"));
        Assert.Contains("- Sign Out", After(screen, "tap menu"));
        // Checks that the server recorded the acceptance, not only that the screen moved on.
        Assert.True(Call(api => api.ValidateTaC(user.Id)).IsAccepted);
    }

    [Fact]
    public void GAR_2_SignUp_SignsTheNewUserIn_AndAsksForTheTerms()
    {
        // A Guid in "N" form (32 hex digits) makes the address unique, so repeated runs against
        // the same server never register the same e-mail twice.
        var email = $"new.{Guid.NewGuid():N}@example.org";

        var screen = Run("tap menu", "tap Register", "type 3 Ana", "type 5 Silva", "type 7 +27 82 555 0199", "type 9 " + email, "type 11 " + Password,
            "tap Create Account", "answer Ok");

        Assert.Contains("== Terms And Conditions ==", After(screen, "answer Ok"));
        // GlobalAccess keeps the signed-in state in the process, so it can still be read after Run
        // returns.
        Assert.True(GlobalAccess.IsSignedIn);
        // The account now exists on the server with the typed password.
        Assert.True(Call(api => api.Login(new LoginModel { Email = email, Password = Password })).IsSuccessfull);
    }

    [Fact]
    public void GAR_3_Browse_ShowsTheChosenCategory()
    {
        var screen = Run("tap 2", "pick 3 Suits", "tap Search");

        // The store's dresses, then its suits: the navy tuxedo for rent (deposit, fee and service fee).
        Assert.Contains("R 1320.00 | Waist Size: 30 Bust Size: Medium | Gender: Female", screen.Split("> tap 2")[0]);
        // Only the text after the search, so the dress price printed earlier cannot satisfy the
        // checks that follow.
        var suits = After(screen, "tap Search");
        Assert.Contains("R 2006.25 | Waist Size: 36 Bust Size: Large | Gender: Male", suits);
        Assert.DoesNotContain("R 1320.00", suits);
    }

    [Fact]
    public void GAR_4_BuyingAnItem_GetsTheCourierQuote_AndReservesIt()
    {
        var buyer = NewUser(addressAndCard: true);
        // The seller lists at 123; the buyer then finds the item by its shown price, R 135.30,
        // which is 123 × 1.1.
        var sale = NewListing(NewUser(addressAndCard: true).Id, "Blue pleated skirt", 123);

        var screen = Run(SignIn(buyer.Email).Concat(new[] { "tap 2", "pick 3 Skirts", "tap Search", "tap R 135.30", "tap Buy", "answer Yes" }));

        var payment = After(screen, "answer Yes");
        Assert.Contains("== Accept Request ==", payment);
        // The quoted courier is due tomorrow, formatted yyyy/MM/dd as the screen prints it.
        Assert.Contains("Overnight Express | Due Date: " + DateTime.Today.AddDays(1).ToString("yyyy/MM/dd") + " - R 95.00", payment);
        // A large Max and Take keep the search from being cut short; the reserved sale must be
        // missing from it.
        Assert.DoesNotContain(Call(api => api.SearchItems(new SearchItemsInput { CatagoryId = 3, Max = 100000, Take = 1000 })), i => i.SaleId == sale);
    }

    [Fact]
    public void GAR_5_PayingForAReservedItem_ChargesTheCard_AndBooksTheCourier()
    {
        var buyer = NewUser(addressAndCard: true);
        var sale = NewListing(NewUser(addressAndCard: true).Id, "Grey wool skirt", 200);
        // Asking for a quote reserves the sale, as GAR_4 shows, so it already waits under
        // Transactions when the app starts.
        Call(api => api.GetCourierQuote(new GetCourierQuoteInput { UserId = buyer.Id, SaleId = sale }));
        // Taken before the run and handed to WaitForLine below.
        var printed = Printed;

        var screen = Run(SignIn(buyer.Email).Concat(new[] { "tap menu", "tap Transactions", "tap Grey wool", "tap Overnight", "tap Pay", "answer Yes", "tap menu", "tap Transactions" }));

        // R315.00 is 200 × 1.1 = 220 plus the R 95.00 Overnight Express fee quoted in GAR_4.
        WaitForLine(printed, "[payment] Charged R315.00 to card ending 4242 of " + buyer.Email, $"sale {sale}: approved");
        WaitForLine(printed, "[courier] Collection booked: Overnight Express");
        // After reads the second Transactions screen, the one opened after paying.
        Assert.Contains("Grey wool skirt | In transit", After(screen, "tap Transactions"));
    }

    [Fact]
    public void GAR_5_CancellingAReservation_PutsTheItemBackInTheStore()
    {
        var buyer = NewUser(addressAndCard: true);
        var sale = NewListing(NewUser(addressAndCard: true).Id, "Plaid skirt", 150);
        // Reserves the sale before the app runs, so Cancel has a reservation to undo.
        Call(api => api.GetCourierQuote(new GetCourierQuoteInput { UserId = buyer.Id, SaleId = sale }));

        Run(SignIn(buyer.Email).Concat(new[] { "tap menu", "tap Transactions", "tap Plaid", "tap Cancel", "answer Yes" }));

        // The same search as in GAR_4, which must now contain the sale again.
        Assert.Contains(Call(api => api.SearchItems(new SearchItemsInput { CatagoryId = 3, Max = 100000, Take = 1000 })), i => i.SaleId == sale);
    }

    [Fact]
    public void GAR_6_ListAnItem_WithAFrontPhoto_AndPublishIt()
    {
        var seller = NewUser(addressAndCard: true);
        // Without an address nothing is listed.
        var refused = Run(SignIn(NewUser(card: true).Email).Concat(new[] { "tap menu", "tap My Products", "tap 2" }));

        // The photo is chosen by answering Gallery and then the temp file's path; the Ok and Yes
        // answers go through the dialogs that follow.
        Run(SignIn(seller.Email).Concat(new[]
        {
            "tap menu", "tap My Products", "tap 2", "pick 2 Female", "pick 3 Dresses", "pick 4 Cocktail", "pick 5 Like new", "pick 6 I want to sell",
            "type 7 Green cocktail dress", "type 9 800", "pick 10 Small", "pick 11 28", "type 13 1", "tap Create Item",
            "tap Green cocktail", $"tap {Url}/", "answer Gallery", "answer " + photo, "answer Ok", "answer Yes", "answer Ok"
        }));

        // Single fails unless the run created exactly one item for this seller.
        var item = Call(api => api.GetMyItems(seller.Id)).Single();
        Assert.Equal(("Green cocktail dress", "Dresses - Cocktail", true), (item.Description, item.Detail, item.IsPublished));
        // Image fetches the stored front image so its bytes can be compared with the file.
        Assert.Equal(File.ReadAllBytes(photo), Image(item.FrontImg));
        Assert.Contains("!! Address : Not Found", After(refused, "tap 2"));
    }

    [Fact]
    public void GAR_6_EditingAnItemForSale_KeepsItForSale()
    {
        var seller = NewUser(addressAndCard: true);
        NewListing(seller.Id, "Black satin skirt", 400);

        // Only the description is retyped; every other field keeps what NewListing set.
        Run(SignIn(seller.Email).Concat(new[] { "tap menu", "tap My Products", "tap Black satin", "tap Edit", "type 7 Black satin skirt, lined", "tap Update Item" }));

        var id = Call(api => api.GetMyItems(seller.Id)).Single().ID;
        var item = Call(api => api.GetProduct(id));
        // IsRentOrSale must still be 2 after the update.
        Assert.Equal(("Black satin skirt, lined", 2), (item.Description, item.IsRentOrSale));
    }

    [Fact]
    public void GAR_7_RejectingAParcel_SendsTheReasonWithAPhoto_AndItGoesBackToTheSender()
    {
        var buyer = NewUser(addressAndCard: true);
        // A bought sale delivered yesterday, so the buyer can reject it.
        Delivered(Bought(buyer.Id, "Red linen skirt"), DateTime.Today.AddDays(-1));
        var printed = Printed;

        var screen = Run(SignIn(buyer.Email).Concat(new[]
        {
            "tap menu", "tap Transactions", "tap Red linen", "type 7 Torn seam", "tap Reject Parcel", "answer " + photo, "tap Red linen", "tap Return"
        }));

        // WaitForLine returns the matching line; the text after "photo " names the stored image,
        // which is handed to Image.
        var mail = WaitForLine(printed, "rejected by the buyer: Torn seam, photo ");
        Assert.Equal(File.ReadAllBytes(photo), Image(mail.Split("photo ")[1]));
        // The transaction list shown right after the photo is given already carries the rejected
        // state.
        Assert.Contains("Red linen skirt | Rejected: return it to the sender", After(screen, "answer " + photo));
        WaitForLine(printed, "[courier] Return booked: Economy Road", "to Cape Town City Bowl (CPT01)");
    }

    [Fact]
    public void GAR_8_Transactions_ShowTheSalesUnderWay_AndHistoryTheFinishedOnes()
    {
        var buyer = NewUser(addressAndCard: true);
        // Bought but never delivered, so it stays under Transactions.
        Bought(buyer.Id, "Yellow tulle skirt");
        var done = Bought(buyer.Id, "White denim skirt");
        Delivered(done, DateTime.Today.AddDays(-1));
        // The sale's id is found by its description among the buyer's transactions.
        var sale = Call(api => api.GetTransactions(new GetTransactionsInput { UserId = buyer.Id })).Single(s => s.Description == "White denim skirt").ID;
        // A successful collection status finishes the delivered sale, moving it from Transactions
        // to History.
        Call(api => api.CollectionStatus(new RecieveCollectionStatusInput { UserId = buyer.Id, SaleId = sale, Success = true }));

        var screen = Run(SignIn(buyer.Email).Concat(new[] { "tap menu", "tap Transactions", "tap menu", "tap History" }));

        var transactions = After(screen, "tap Transactions");
        Assert.Contains("Yellow tulle skirt | In transit", transactions);
        Assert.DoesNotContain("White denim", transactions);
        Assert.Contains("White denim skirt | Completed", After(screen, "tap History"));
    }

    [Fact]
    public void GAR_9_Address_WithItsCourierArea_AndAValidatedCard()
    {
        // No address or card yet; the run adds both.
        var user = NewUser();
        var printed = Printed;

        // The expiry year is three years after the current one, so the card's date stays in the
        // future whenever the test runs.
        Run(SignIn(user.Email).Concat(new[]
        {
            "tap menu", "tap Settings", "tap My Address", "pick 2 South Africa", "type 3 8 Long Street", "type 4 Gardens", "type 5 Cape Town",
            "type 6 8001", "tap Update", "tap Cape Town City Bowl", "answer Ok",
            "tap Card Details", "type 4 4242424242424242", $"pick 7 {DateTime.Today.Year + 3}", "pick 8 7", "type 9 321", "tap Update", "answer Ok"
        }));

        WaitForLine(printed, "[payment] Card check R5.00 on card ending 4242 of " + user.Email + ": approved");
        var status = Call(api => api.AccountStatus(user.Id, 2, "1.0"));
        Assert.Equal(("Address : 8 Long Street, Gardens, Cape Town, 8001", "Card Details : ending 4242"), (status.AddressDetails, status.CreditCardDetails));
    }

    [Fact]
    public void GAR_10_SendAnEnquiry_AndChangeThePassword()
    {
        var user = NewUser();
        var printed = Printed;

        Run(SignIn(user.Email).Concat(new[]
        {
            "tap menu", "tap Contact Us", "pick 3 Suggestion", "type 5 Please add a size guide", "tap Submit", "answer Ok",
            "tap menu", "tap Settings", "tap Change Password", "type 3 Better#2025", "type 5 Better#2025", "tap Update Password", "answer Ok"
        }));

        // The ticket number varies, so the line is matched by the texts on either side of it.
        WaitForLine(printed, $"[mail] To {user.Email}: ticket #", "(Suggestion) logged: Please add a size guide");
        // The new password now signs in on the server.
        Assert.True(Call(api => api.Login(new LoginModel { Email = user.Email, Password = "Better#2025" })).IsSuccessfull);
    }
}
