// Stands in for the garment marketplace's back end (the API behind GarmentApi), which cannot be had. Every call is a
// POST of the argument as JSON to /api/garment/{Method}/ answered with the method's result as JSON, a refusal as 400
// {"Reason": …}. Also GET /uploads/countries.json (the countries file) and GET /images/{name} (the photos uploaded).
// The payment gateway and the courier are stand-ins inside it: each charge, refund and booking is recorded and printed
// ("[payment] …", "[courier] …"), and POST /courier/delivered?waybill=…&date=yyyy-MM-dd is the courier's report that a
// parcel was delivered. Mails are printed ("[mail] …"). Data in memory (see Store.cs).
// Start: dotnet run --project stubs/GarmentServer -- --urls http://127.0.0.1:5151
using System.Text.Json;
using System.Text.RegularExpressions;
using GarmentServer;
using Microsoft.AspNetCore.Hosting.Server;
using Microsoft.AspNetCore.Hosting.Server.Features;

// Each API method is a handler in a case-insensitive dictionary, filled by Method<T>, which turns
// the request body into the method's input record (the record's default when the body is blank)
// before calling it; the route looks the handler up per request, so the registrations below only
// need to run before app.Run. Every handler and the courier and image routes run under one lock on
// the Store, so calls never interleave. A null result answers 204 and an unknown method 404. A
// sale moves a listing through the Store's states: reserved by GetCourierQuote, paid by
// PaySaleRequest, delivered by the courier's report, then settled by CollectionStatus or sent back
// by ReturnToSender.
var builder = WebApplication.CreateBuilder(args);
if (string.IsNullOrEmpty(builder.Configuration["urls"])) builder.WebHost.UseUrls("http://127.0.0.1:5151");
builder.Logging.SetMinimumLevel(LogLevel.Warning);
var app = builder.Build();
var store = new Store();
var json = new JsonSerializerOptions { PropertyNameCaseInsensitive = true, PropertyNamingPolicy = null };
var methods = new Dictionary<string, Func<JsonElement, object>>(StringComparer.OrdinalIgnoreCase);
app.Lifetime.ApplicationStarted.Register(() =>
{
    var addresses = app.Services.GetRequiredService<IServer>().Features.Get<IServerAddressesFeature>().Addresses;
    Console.WriteLine($"GarmentServer listening on {string.Join(", ", addresses)}");
});

app.MapPost("/api/garment/{method}", async (string method, HttpContext http) =>
{
    if (!methods.TryGetValue(method, out var handle))
        return Results.Text($"No such method: {method}", statusCode: 404);
    var body = await new StreamReader(http.Request.Body).ReadToEndAsync();
    lock (store)
    {
        try
        {
            var result = handle(string.IsNullOrWhiteSpace(body) ? default : JsonDocument.Parse(body).RootElement);
            return result == null ? Results.NoContent() : Results.Json(result, json);
        }
        catch (Refused refused)
        {
            return Results.Json(new { Reason = refused.Message }, json, statusCode: 400);
        }
    }
});

app.MapGet("/uploads/countries.json", () => Results.Json(store.Countries.Select(c => new { c.Name, c.Code }), json));

app.MapGet("/images/{name}", (string name) =>
{
    lock (store)
        return store.Images.TryGetValue("images/" + name, out var bytes) ? Results.Bytes(bytes, "image/jpeg") : Results.NotFound();
});

// The courier's report: the parcel of a waybill was delivered on a date (the outbound leg to the buyer, the return
// leg back to the owner).
app.MapPost("/courier/delivered", (string waybill, DateTime? date) =>
{
    lock (store)
    {
        var booking = store.Bookings.FirstOrDefault(b => b.Waybill == waybill);
        if (booking == null)
            return Results.NotFound($"No booking with waybill {waybill}");
        var listing = store.Listing(booking.ListingID);
        if (listing.StateID != (booking.IsReturn ? Store.Returning : Store.InTransit))
            return Results.Conflict($"Sale {listing.ID} is {Store.StateNames[listing.StateID]}");
        listing.StateID = booking.IsReturn ? Store.ReturnedToOwner : Store.Delivered;
        listing.DeliveryDate = date ?? DateTime.Now;
        listing.History.Add($"{DateTime.Now:yyyy/MM/dd} {waybill} delivered");
        Console.WriteLine($"[courier] {waybill} delivered to {booking.To} on {listing.DeliveryDate:yyyy/MM/dd}");
        return Results.Ok();
    }
});

T Input<T>(JsonElement body) => body.ValueKind == JsonValueKind.Undefined ? default : body.Deserialize<T>(json);
void Method<T>(string name, Func<T, object> handle) => methods[name] = body => handle(Input<T>(body));

Method<LoginModel>("Login", login =>
{
    var user = store.Users.FirstOrDefault(u => u.IsActive && string.Equals(u.Email, login?.Email, StringComparison.OrdinalIgnoreCase) && u.Password == login.Password);
    return user == null
        ? new { DisplayName = (string)null, UserId = 0L, IsSuccessfull = false, Errors = new[] { "Invalid email or password" } }
        : new { DisplayName = user.Name, UserId = user.ID, IsSuccessfull = true, Errors = new string[0] };
});

Method<User>("Register", user =>
{
    var errors = new List<string>();
    if (string.IsNullOrWhiteSpace(user?.Email) || !Regex.IsMatch(user.Email, @"^[^@\s]+@[^@\s]+\.[^@\s]+$"))
        errors.Add("A valid email address is required");
    else if (store.Users.Any(u => string.Equals(u.Email, user.Email, StringComparison.OrdinalIgnoreCase)))
        errors.Add("An account with this email address already exists");
    if (string.IsNullOrWhiteSpace(user?.Password) || user.Password.Length < 6)
        errors.Add("The password must have at least 6 characters");
    if (string.IsNullOrWhiteSpace(user?.Name))
        errors.Add("Your name is required");
    if (errors.Count > 0)
        return new { DisplayName = (string)null, UserId = 0L, IsSuccessfull = false, Errors = errors };
    var added = new User
    {
        ID = ++store.LastID, Name = user.Name.Trim(), LastName = user.LastName, ContactNumber = user.ContactNumber, Email = user.Email.Trim(),
        Password = user.Password, IDNumber = user.IDNumber, AccessLevelID = 2, IsActive = true, RequestCVV = true, DateAdded = DateTime.Now, UpdateDate = DateTime.Now
    };
    store.Users.Add(added);
    Console.WriteLine($"[mail] To {added.Email}: welcome to the marketplace, {added.Name}");
    return new { DisplayName = added.Name, UserId = added.ID, IsSuccessfull = true, Errors = new string[0] };
});

Method<AccountStatusInput>("AccountStatus", input =>
{
    var user = store.User(input?.Id ?? 0);
    var address = user.Address == null ? null : JsonSerializer.Deserialize<FormattedAddress>(user.Address.FormattedAddress, json);
    return new
    {
        DisplayName = user.Name,
        CreditCardDetails = user.HasCard ? $"Card Details : ending {user.CardNumber[^4..]}" : "Card Details : Not Found",
        AddressDetails = address == null ? "Address : Not  Found" : $"Address : {address.Address.Replace("\n", ", ")}, {address.PostalCode}",
        FormattedAddress = address?.Address,
        ProductCount = (long)store.Products.Count(p => p.UserID == user.ID && p.IsActive),
        FundsAvailable = user.Funds,
        user.IsTestAccount
    };
});

Method<GetModel>("ValidateTaC", model => new { IsAccepted = store.User(model?.Id ?? 0).TermsAccepted });

Method<GetModel>("GetUser", model =>
{
    var user = store.User(model?.Id ?? 0);
    return new User
    {
        ID = user.ID, Name = user.Name, LastName = user.LastName, ContactNumber = user.ContactNumber, Email = user.Email, IDNumber = user.IDNumber,
        AccessLevelID = user.AccessLevelID, DateAdded = user.DateAdded, UpdateDate = user.UpdateDate, CardNumber = user.CardNumber, Expiry = user.Expiry,
        CVV = user.CVV, RequestCVV = user.RequestCVV, IsActive = user.IsActive, TermsAccepted = user.TermsAccepted, IsTestAccount = user.IsTestAccount,
        UserAddress = user.UserAddress.Where(a => a.IsActive).ToList()
    };
});

// The account's own details; the password changes only through ChangePassword.
Method<User>("Update", changed =>
{
    var user = store.User(changed?.ID ?? 0);
    (user.Name, user.LastName, user.ContactNumber, user.IDNumber) = (changed.Name, changed.LastName, changed.ContactNumber, changed.IDNumber);
    (user.CardNumber, user.Expiry, user.CVV, user.RequestCVV) = (changed.CardNumber, changed.Expiry, changed.CVV, changed.RequestCVV);
    user.TermsAccepted = changed.TermsAccepted;
    user.UpdateDate = DateTime.Now;
    return true;
});

Method<ChangePasswordInput>("ChangePassword", input =>
{
    if (string.IsNullOrWhiteSpace(input?.Password) || input.Password.Length < 6)
        throw new Refused("The password must have at least 6 characters");
    var user = store.User(input.UserId);
    user.Password = input.Password;
    Console.WriteLine($"[mail] To {user.Email}: your password was changed");
    return true;
});

Method<SetNotificationKeyInput>("SetNotificationKey", input =>
{
    store.User(input?.UserID ?? 0).NotificationKey = input.RegistrationToken;
    Console.WriteLine($"[push] user {input.UserID}: device type {input.DeviceType}, app {input.Version}, key {input.RegistrationToken}");
    return null;
});

methods["GetProductCatagories"] = _ => store.Catagories;
methods["GetConditions"] = _ => store.Conditions;

// Listed items of the chosen category and type (0: any), gender (0 any, 1 male, 2 female) and price range, paged.
Method<SearchItemsInput>("SearchItems", input =>
{
    input ??= new SearchItemsInput();
    return store.Listings.Where(l => l.StateID == Store.Listed)
        .Select(l => (Listing: l, Product: store.Products.First(p => p.ID == l.ProductID)))
        .Where(x => x.Product.IsActive && x.Product.ProductCatagoryID == input.CatagoryId && (input.SubCatagoryId is null or 0 || x.Product.ProductTypeID == input.SubCatagoryId)
            && (input.Gender == 0 || x.Product.Gender == (input.Gender == 1)) && Store.Total(x.Product) >= input.Min && Store.Total(x.Product) <= input.Max
            && x.Product.IsTestAccount == input.IsTestAccount)
        .OrderByDescending(x => x.Listing.SaleDate).Skip(input.Skip).Take(input.Take)
        .Select(x => store.ViewChart(x.Listing)).ToList();
});

Method<GetModel>("GetMyItems", model => store.Products.Where(p => p.UserID == store.User(model?.Id ?? 0).ID && p.IsActive).Select(store.ViewItem).ToList());

Method<GetModel>("GetProduct", model => store.Product(model?.Id ?? 0));

Method<Product>("AddOrUpdateProduct", changed =>
{
    var owner = store.User(changed?.UserID ?? 0);
    if (string.IsNullOrWhiteSpace(changed.Description) || changed.Price <= 0)
        throw new Refused("A description and a price are required");
    if (store.Catagories.FirstOrDefault(c => c.ID == changed.ProductCatagoryID)?.ProductTypes.Any(t => t.ID == changed.ProductTypeID) != true)
        throw new Refused("Choose a category and a type of it");
    var product = changed.ID == 0 ? new Product { ID = ++store.LastID, UserID = owner.ID, AddDate = DateTime.Now, IsActive = true } : store.Product(changed.ID);
    if (product.UserID != owner.ID)
        throw new Refused("This item is not yours");
    if (changed.ID != 0 && store.Listings.Any(l => l.ProductID == product.ID && l.StateID is > Store.Listed and < Store.Completed))
        throw new Refused("This item is part of a sale in progress");
    (product.Description, product.Weight, product.ProductCatagoryID, product.ProductTypeID, product.ConditionID) =
        (changed.Description.Trim(), changed.Weight, changed.ProductCatagoryID, changed.ProductTypeID, changed.ConditionID);
    (product.Deposit, product.Price, product.IsRentOrSale, product.BustSize, product.WasteSize, product.Gender) =
        (changed.IsRentOrSale == 1 ? changed.Deposit : 0, changed.Price, changed.IsRentOrSale, changed.BustSize, changed.WasteSize, changed.Gender);
    product.IsTestAccount = owner.IsTestAccount;
    product.UpdateDate = DateTime.Now;
    Store.Fees(product);
    if (changed.ID == 0)
        store.Products.Add(product);
    return store.ViewItem(product);
});

// A photo of an item: 1 front (required to publish), 2 back, 3 side; kept as an image the store serves.
Method<UploadPhotoInput>("UploadPhoto", input =>
{
    var product = store.Product(input?.Id ?? 0);
    var side = input.Position switch { 1 => "front", 2 => "back", 3 => "side", _ => null };
    if (side == null || input.Data == null || input.Data.Length == 0)
        return new { IsSuccessFull = false, Url = (string)null };
    var url = $"images/{product.ID}-{side}-{++store.LastID}.jpg";
    store.Images[url] = input.Data;
    switch (input.Position)
    {
        case 1: (product.Front, product.FrontImg) = (true, url); break;
        case 2: (product.Back, product.BackImg) = (true, url); break;
        default: (product.Side, product.SideImg) = (true, url); break;
    }
    product.UpdateDate = DateTime.Now;
    return new { IsSuccessFull = true, Url = url };
});

Method<GetModel>("CanPublish", model => store.CanPublish(store.Product(model?.Id ?? 0)));

Method<GetModel>("Publish", model =>
{
    var product = store.Product(model?.Id ?? 0);
    if (!store.CanPublish(product))
        return false;
    store.Publish(product);
    return true;
});

Method<GetModel>("DeleteProduct", model =>
{
    var product = store.Product(model?.Id ?? 0);
    if (store.Listings.Any(l => l.ProductID == product.ID && l.StateID is > Store.Listed and < Store.Completed))
        return new { IsSuccessfull = false, ErrorMessage = "This item is part of a sale in progress" };
    product.IsActive = false;
    store.Listings.RemoveAll(l => l.ProductID == product.ID && l.StateID == Store.Listed);
    return new { IsSuccessfull = true, ErrorMessage = (string)null };
});

// The buyer asks for the courier's prices: the item is reserved for them until they pay or cancel.
Method<SaleInput>("GetCourierQuote", input =>
{
    var buyer = store.User(input?.UserId ?? 0);
    var listing = store.Listing(input.SaleId);
    var product = store.Products.First(p => p.ID == listing.ProductID);
    var owner = store.User(listing.OwnerID);
    string error = listing.StateID != Store.Listed ? "This item is no longer available"
        : listing.OwnerID == buyer.ID ? "This is your own item"
        : buyer.Address == null || !buyer.HasCard ? "Add your address and card details first"
        : owner.Address == null ? "The owner has no address for the courier" : null;
    if (error != null)
        return new { IsSuccessfull = false, ErrorMessage = error, Product = (object)null };
    listing.Rates = store.Quote(product, owner, buyer);
    (listing.StateID, listing.BuyerID, listing.ServiceKey, listing.CourierPrice) = (Store.AwaitingPayment, buyer.ID, "ECO", listing.Rates.First(r => r.Key == "ECO").Price);
    listing.History.Add($"{DateTime.Now:yyyy/MM/dd} reserved by {buyer.Email}");
    return new { IsSuccessfull = true, ErrorMessage = (string)null, Product = store.ViewProductListing(listing) };
});

Method<SaleInput>("CancelSale", input =>
{
    var listing = store.Listing(input?.SaleId ?? 0);
    if (listing.StateID != Store.AwaitingPayment || listing.BuyerID != input.UserId)
        return new { IsSuccessfull = false };
    (listing.StateID, listing.BuyerID, listing.ServiceKey, listing.CourierPrice) = (Store.Listed, null, null, 0);
    listing.Rates.Clear();
    listing.History.Add($"{DateTime.Now:yyyy/MM/dd} reservation cancelled");
    return new { IsSuccessfull = true };
});

// Payment by card (the gateway's stand-in records the charge) for the item and the courier service chosen, which is
// then booked to collect the parcel from the owner.
Method<SaleRequest>("PaySaleRequest", input =>
{
    var listing = store.Listing(input?.SaleId ?? 0);
    var buyer = store.User(input.UserId);
    var rate = listing.Rates.FirstOrDefault(r => r.Key == input.Service);
    string status = listing.StateID != Store.AwaitingPayment || listing.BuyerID != buyer.ID ? "This sale is not waiting for your payment"
        : rate == null || rate.Price != input.ServicePrice ? "Choose one of the courier services quoted"
        : !buyer.HasCard ? "Card declined: validate your card first" : null;
    if (status != null)
        return new { input.UserId, input.SaleId, IsSuccessfull = false, Status = status, ErrorMessage = status, input.Service, input.ServicePrice };
    var product = store.Products.First(p => p.ID == listing.ProductID);
    var amount = Store.Total(product) + rate.Price;
    Console.WriteLine($"[payment] Charged R{amount:0.00} to card ending {buyer.CardNumber[^4..]} of {buyer.Email} for sale {listing.ID}: approved");
    var booking = store.Book(listing, rate, store.User(listing.OwnerID), buyer, false);
    (listing.StateID, listing.ServiceKey, listing.CourierPrice, listing.WaybillNumber, listing.DeliveryDate) = (Store.InTransit, rate.Key, rate.Price, booking.Waybill, booking.Due);
    listing.History.Add($"{DateTime.Now:yyyy/MM/dd} paid R{amount:0.00}, courier {booking.Waybill}");
    return new { input.UserId, input.SaleId, IsSuccessfull = true, Status = "Paid", ErrorMessage = (string)null, input.Service, input.ServicePrice };
});

// The user's sales under way: as buyer from the reservation until the parcel is back with its owner, as owner once paid.
Method<UserInput>("GetTransactions", input =>
{
    var user = store.User(input?.UserId ?? 0);
    return store.Listings.Where(l => l.BuyerID == user.ID && l.StateID is >= Store.AwaitingPayment and <= Store.Returning
            || l.OwnerID == user.ID && l.StateID is >= Store.InTransit and <= Store.ReturnedToOwner)
        .Select(store.ViewProductListing).ToList();
});

Method<UserInput>("GetTransactionHistory", input =>
{
    var user = store.User(input?.UserId ?? 0);
    return store.Listings.Where(l => (l.BuyerID == user.ID || l.OwnerID == user.ID) && l.StateID >= Store.Completed).Select(store.ViewProductListing).ToList();
});

// The buyer accepts the delivered parcel (the owner is paid the price) or rejects it with a reason and a photo; the
// owner accepts the returned parcel (the buyer is refunded) or disputes it the same way.
Method<CollectionStatusInput>("CollectionStatus", input =>
{
    var listing = store.Listing(input?.SaleId ?? 0);
    var product = store.Products.First(p => p.ID == listing.ProductID);
    if (input.IsOwner ? listing.OwnerID != input.UserId || listing.StateID != Store.ReturnedToOwner : listing.BuyerID != input.UserId || listing.StateID != Store.Delivered)
        return new { Success = false };
    if (!input.Success && (string.IsNullOrWhiteSpace(input.Comment) || input.Photo == null || input.Photo.Length == 0))
        throw new Refused("A reason and a photo are required");
    if (!input.Success)
    {
        var photo = $"images/sale-{listing.ID}-{++store.LastID}.jpg";
        store.Images[photo] = input.Photo;
        listing.StateID = input.IsOwner ? Store.Disputed : Store.Rejected;
        listing.History.Add($"{DateTime.Now:yyyy/MM/dd} {(input.IsOwner ? "disputed" : "rejected")}: {input.Comment} ({photo})");
        Console.WriteLine($"[mail] To support@marketplace.example: sale {listing.ID} {(input.IsOwner ? "disputed by the owner" : "rejected by the buyer")}: {input.Comment}, photo {photo}");
    }
    else if (input.IsOwner)
    {
        listing.StateID = Store.ReturnAccepted;
        var buyer = store.User(listing.BuyerID.Value);
        Console.WriteLine($"[payment] Refunded R{Store.Total(product):0.00} to card ending {buyer.CardNumber?[^4..]} of {buyer.Email} for sale {listing.ID}");
    }
    else
    {
        listing.StateID = Store.Completed;
        store.User(listing.OwnerID).Funds += product.Price;
    }
    return new { Success = true };
});

// The buyer sends a rejected parcel back: the courier is booked for the return leg.
Method<SaleInput>("ReturnToSender", input =>
{
    var listing = store.Listing(input?.SaleId ?? 0);
    if (listing.StateID != Store.Rejected || listing.BuyerID != input.UserId)
        return new { input.UserId, input.SaleId, Status = Store.StateNames[listing.StateID], IsSuccessfull = false, ErrorMessage = "This parcel is not waiting to be returned" };
    var rate = store.Quote(store.Products.First(p => p.ID == listing.ProductID), store.User(listing.OwnerID), store.User(input.UserId)).Last();
    var booking = store.Book(listing, rate, store.User(input.UserId), store.User(listing.OwnerID), true);
    (listing.StateID, listing.WaybillNumber, listing.DeliveryDate) = (Store.Returning, booking.Waybill, booking.Due);
    return new { input.UserId, input.SaleId, Status = Store.StateNames[listing.StateID], IsSuccessfull = true, ErrorMessage = (string)null };
});

// Courier branches near an address: the suburb's branch first, then those of its city or postal code.
Method<ClosestCouriersInput>("ClosestCouriers", input =>
{
    int.TryParse(input?.PostalCode, out var code);
    return store.Branches.Where(b => string.Equals(b.Suburb, input?.Suburb?.Trim(), StringComparison.OrdinalIgnoreCase)
            || string.Equals(b.City, input?.City?.Trim(), StringComparison.OrdinalIgnoreCase) || code >= b.FirstPostalCode && code <= b.LastPostalCode)
        .OrderBy(b => string.Equals(b.Suburb, input?.Suburb?.Trim(), StringComparison.OrdinalIgnoreCase) ? 0 : 1)
        .Select(b => new { b.Code, b.AreaName }).ToList();
});

Method<UserAddres>("UpdateAddress", address =>
{
    var user = store.User(address?.UserID ?? 0);
    if (store.Branches.All(b => b.Code != address.Place))
        throw new Refused("Choose one of the courier areas");
    var kept = user.UserAddress.FirstOrDefault(a => a.ID == address.ID && a.ID != 0);
    if (kept == null)
    {
        user.UserAddress.ForEach(a => a.IsActive = false);
        user.UserAddress.Add(kept = new UserAddres { ID = ++store.LastID, UserID = user.ID, DateAdded = DateTime.Now });
    }
    (kept.FormattedAddress, kept.Political, kept.Town, kept.Place, kept.Lat, kept.Lng, kept.IsActive, kept.UpdateDate) =
        (address.FormattedAddress, address.Political, address.Town, address.Place, address.Lat, address.Lng, true, DateTime.Now);
    return kept.ID;
});

// The payment gateway checks the card with a R5 charge: the number's check digit (Luhn), an expiry (MMYYYY) not
// past, a three-digit security code.
Method<CardValidationInput>("CardValidate", input =>
{
    var user = store.User(input?.UserId ?? 0);
    var digits = input.CardNo ?? "";
    var sum = 0;
    for (var i = 0; i < digits.Length; i++)
    {
        var d = digits[digits.Length - 1 - i] - '0';
        sum += i % 2 == 1 ? (d * 2 > 9 ? d * 2 - 9 : d * 2) : d;
    }
    var expiry = input.Expiry ?? "";
    string declined = digits.Length < 12 || digits.Length > 19 || !digits.All(char.IsDigit) || sum % 10 != 0 ? "Invalid card number"
        : expiry.Length != 6 || !int.TryParse(expiry[..2], out var month) || !int.TryParse(expiry[2..], out var year) || month < 1 || month > 12 ? "Invalid expiry date"
        : new DateTime(year, month, 1).AddMonths(1) <= DateTime.Today ? "The card has expired"
        : input.Cvv == null || !Regex.IsMatch(input.Cvv, @"^\d{3}$") ? "Invalid security code" : null;
    Console.WriteLine($"[payment] Card check R5.00 on card ending {(digits.Length >= 4 ? digits[^4..] : digits)} of {user.Email}: {declined ?? "approved"}");
    if (declined != null)
        return new { Result = declined, TransactionStatus = "Declined" };
    user.ValidatedCard = digits;
    return new { Result = "Card validated", TransactionStatus = "Approved" };
});

Method<LogQueryModel>("LogQuery", input =>
{
    var user = store.User(input?.UserId ?? 0);
    if (string.IsNullOrWhiteSpace(input.Query))
        throw new Refused("Please enter your query");
    store.Tickets.Add($"{input.QueryType}: {input.Query}");
    Console.WriteLine($"[mail] To {user.Email}: ticket #{store.Tickets.Count} ({input.QueryType}) logged: {input.Query}");
    return true;
});

app.Run();

record GetModel(long Id);
record LoginModel(string Email, string Password);
record AccountStatusInput(long Id, int Type, string Version);
record ChangePasswordInput(long UserId, string Password);
record SetNotificationKeyInput(long UserID, long DeviceType, string RegistrationToken, string Version);
record SearchItemsInput(long CatagoryId = 0, long? SubCatagoryId = null, decimal Min = 0, decimal Max = decimal.MaxValue, int Skip = 0, int Take = 100, bool IsTestAccount = false, int Gender = 0);
record UploadPhotoInput(byte[] Data, long Id, int Position);
record SaleInput(long UserId, long SaleId);
record SaleRequest(long UserId, long SaleId, string Service, decimal ServicePrice);
record UserInput(long UserId);
record CollectionStatusInput(long UserId, long SaleId, bool Success, string Comment, byte[] Photo, bool IsOwner);
record ClosestCouriersInput(string City, string Suburb, string PostalCode);
record CardValidationInput(long UserId, string CardNo, string Expiry, string Cvv);
record LogQueryModel(long UserId, string QueryType, string Query);
record FormattedAddress(string Address, string Country, string PostalCode);
