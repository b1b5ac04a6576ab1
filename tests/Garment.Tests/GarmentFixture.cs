using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using MobileApp.BLL;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// One stand-in server (stubs/GarmentServer, a child process on a free port, its console lines kept) for the test run,
/// GARMENT_API_URL and GARMENT_COUNTRIES_URL pointed at it; the accounts and listings a job starts from, made through
/// the app's own API client.
/// </summary>
public static class GarmentFixture
{
    static readonly Process Server;
    static readonly ConcurrentQueue<string> ServerLines = new ConcurrentQueue<string>();
    static int users;

    public const string Password = "Secret#9";

    public static string Url { get; }

    static GarmentFixture()
    {
        var dll = Path.Combine(AppContext.BaseDirectory, "GarmentServer.dll");
        Server = Process.Start(new ProcessStartInfo("dotnet", $"\"{dll}\" --urls http://127.0.0.1:0")
        {
            RedirectStandardOutput = true, RedirectStandardError = true, UseShellExecute = false, WorkingDirectory = AppContext.BaseDirectory
        });
        var server = Server;
        AppDomain.CurrentDomain.ProcessExit += (_, _) => { try { server.Kill(true); } catch (InvalidOperationException) { } };
        // The handlers touch locals only: a static of this class read on their thread would wait for this constructor.
        var lines = ServerLines;
        var started = new TaskCompletionSource<string>(TaskCreationOptions.RunContinuationsAsynchronously);
        Server.OutputDataReceived += (_, e) =>
        {
            if (e.Data == null) { started.TrySetException(new InvalidOperationException("GarmentServer ended")); return; }
            lines.Enqueue(e.Data);
            if (e.Data.StartsWith("GarmentServer listening on ")) started.TrySetResult(e.Data.Substring(27).Split(',')[0].Trim());
        };
        Server.BeginOutputReadLine();
        Server.ErrorDataReceived += (_, e) => { if (e.Data != null) lines.Enqueue(e.Data); };
        Server.BeginErrorReadLine();
        if (!started.Task.Wait(TimeSpan.FromSeconds(60)))
            throw new TimeoutException("GarmentServer did not start: " + string.Join("\n", ServerLines));
        Url = started.Task.Result.TrimEnd('/');
        Environment.SetEnvironmentVariable("GARMENT_API_URL", Url + "/api/garment");
        Environment.SetEnvironmentVariable("GARMENT_COUNTRIES_URL", Url + "/uploads/countries.json");
    }

    /// <summary>How many lines the server has printed so far.</summary>
    public static int Printed => ServerLines.Count;

    /// <summary>Waits for a server line after the first <paramref name="skip"/> that holds every part given.</summary>
    public static string WaitForLine(int skip, params string[] parts)
    {
        for (var waited = 0; waited < 10_000; waited += 50)
        {
            var line = ServerLines.Skip(skip).LastOrDefault(l => parts.All(p => l.Contains(p, StringComparison.OrdinalIgnoreCase)));
            if (line != null)
                return line;
            Thread.Sleep(50);
        }
        throw new TimeoutException("No server line with " + string.Join(", ", parts));
    }

    /// <summary>The bytes the server serves for an image path it answered (e.g. "images/12-front-13.jpg").</summary>
    public static byte[] Image(string path)
    {
        using var http = new HttpClient();
        return http.GetByteArrayAsync(Url + "/" + path).Result;
    }

    /// <summary>The courier's report that the parcel of the sale was delivered on a day.</summary>
    public static void Delivered(string waybill, DateTime day)
    {
        using var http = new HttpClient();
        http.PostAsync($"{Url}/courier/delivered?waybill={waybill}&date={day:yyyy-MM-dd}", null).Result.EnsureSuccessStatusCode();
    }

    public static T Call<T>(Func<GarmentApi, Task<T>> call)
    {
        using var api = new GarmentApi();
        return Task.Run(() => call(api)).Result;
    }

    /// <summary>
    /// A new account (password <see cref="Password"/>), with the terms accepted unless told otherwise, and with an address
    /// in Cape Town and a validated card when asked (or the card only).
    /// </summary>
    public static (long Id, string Email) NewUser(bool termsAccepted = true, bool addressAndCard = false, bool card = false)
    {
        var email = $"user{Interlocked.Increment(ref users)}.{Guid.NewGuid():N}@example.org";
        var id = Call(api => api.Register(new User { Name = "Thandi", LastName = "Mokoena", Email = email, Password = Password })).UserId;
        var user = Call(api => api.GetUser(id));
        if (addressAndCard)
        {
            Call(api => api.UpdateAddress(new UserAddres
            {
                UserID = id, IsActive = true, Political = "Cape Town", Town = "Cape Town City Bowl", Place = "CPT01",
                FormattedAddress = "{\"Address\":\"8 Long Street\\nGardens\\nCape Town\",\"Country\":\"South Africa\",\"PostalCode\":\"8001\"}"
            }));
        }
        if (addressAndCard || card)
        {
            Call(api => api.CardValidate(new CardValidationInput { UserId = id, CardNo = "4242424242424242", Expiry = "122030", Cvv = "321" }));
            (user.CardNumber, user.Expiry, user.CVV) = ("4242424242424242", "122030", "321");
        }
        user.TermsAccepted = termsAccepted;
        Call(api => api.Update(user));
        return (id, email);
    }

    /// <summary>An item of the seller's for sale in the store with a front photo: its listing (the sale's id).</summary>
    public static long NewListing(long sellerId, string description, decimal price)
    {
        var item = Call(api => api.AddOrUpdateProduct(new Product
        {
            UserID = sellerId, Description = description, ProductCatagoryID = 3, ProductTypeID = 7, ConditionID = 2, IsRentOrSale = 2, Price = price,
            BustSize = "Small", WasteSize = "28", Weight = 1, IsActive = true
        }));
        Call(api => api.UploadPhoto(new UploadPhotoInput { Id = item.ID, Position = 1, Data = new byte[] { 0xFF, 0xD8, 9 } }));
        Call(api => api.Publish(item.ID));
        return Call(api => api.SearchItems(new SearchItemsInput { CatagoryId = 3, Max = 100000, Take = 1000 })).Single(i => i.ID == item.ID).SaleId;
    }

    /// <summary>A sale of a new item bought by the buyer with overnight delivery: its waybill.</summary>
    public static string Bought(long buyerId, string description)
    {
        var sale = NewListing(NewUser(addressAndCard: true).Id, description, 300);
        var printed = Printed;
        Call(api => api.GetCourierQuote(new GetCourierQuoteInput { UserId = buyerId, SaleId = sale }));
        Call(api => api.PaySaleRequest(new SaleRequest { UserId = buyerId, SaleId = sale, Service = "ONX", ServicePrice = 95 }));
        return WaitForLine(printed, "[courier] Collection booked", "Overnight").Split("waybill ")[1].Split(',')[0];
    }

    /// <summary>The screen's commands to sign in from the first page.</summary>
    public static IEnumerable<string> SignIn(string email) =>
        new[] { "tap menu", "tap Login", "type 3 " + email, "type 5 " + Password, "tap Signin" };
}
