// The stand-in server's data, in memory: the merchant apps (the container app among them) with their pages, loyalty
// programs and offers with the codes their counters show, and messages; the members, their log-in sessions, loyalty
// cards, purchases and the pages they liked; the push registrations. Seeded at start with two merchants and one member
// (README).
using System.Security.Cryptography;
using System.Text;
using MobileApps.Common.Models;
using MobileApps.Common.Models.Vendor;
using static MobileApps.Common.SharedMobileHelper;

namespace LoyaltyServer
{
    public sealed class MerchantApp
    {
        public string Key, Title, Vendor, Color = "#3F51B5", Color2 = "#303F9F";
        public bool PromptLogin = true, AllowSkip = true, UsesMessaging;
        public List<AppApiPage> Pages = new List<AppApiPage>();
        public List<LoyaltyProgram> Programs = new List<LoyaltyProgram>();
        public List<Offer> Offers = new List<Offer>();
        public List<Message> Messages = new List<Message>();
        public HashSet<int> Members = new HashSet<int>();
        public string TopicArn => "arn:aws:sns:eu-west-1:000000000000:norvinor-" + Key;
    }

    public sealed class Member
    {
        public int Id;
        public string Email, PasswordHash, FirstName, LastName, Phone, Postcode, Birthday;
        public Salutation Salutation = Salutation.None;
        public bool Facebook;
    }

    public sealed class Session
    {
        public string Token, AppKey;
        public int? MemberId;
    }

    public sealed class LoyaltyProgram
    {
        public AppApiLoyaltyProgram Tile;
        public string Description, CongratsTitle, CongratsSubTitle;
        public int PointsRequired, MaxDailyScans;
        public int? MaxRepeats;
        public Dictionary<string, int> Codes = new Dictionary<string, int>();
    }

    public sealed class Card
    {
        public int MemberId;
        public Guid ProgramId;
        public int Points, Earned, Redeemed, ScansToday;
        public DateTime Day;
    }

    public sealed class Offer
    {
        public AppApiOffer Tile;
        public Dictionary<int, int> Bought = new Dictionary<int, int>();
        public HashSet<string> Codes = new HashSet<string>();
    }

    public sealed class Message
    {
        public AppApiMessage Data;
        public int? MemberId;
        public HashSet<int> ReadBy = new HashSet<int>();
    }

    public sealed class Store
    {
        public const string ContainerKey = "00000000-0000-0000-0000-00000000c0de";
        public readonly object Gate = new object();
        public readonly List<MerchantApp> Apps = new List<MerchantApp>();
        public readonly List<Member> Members = new List<Member>();
        public readonly Dictionary<string, Session> Sessions = new Dictionary<string, Session>();
        public readonly List<Card> Cards = new List<Card>();
        public readonly Dictionary<Guid, HashSet<int>> Likes = new Dictionary<Guid, HashSet<int>>();
        public readonly Dictionary<string, string> Endpoints = new Dictionary<string, string>();
        public readonly Dictionary<string, byte[]> Documents = new Dictionary<string, byte[]>();

        public static string Hash(string email, string password) =>
            Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(email.ToLowerInvariant() + "\n" + password))).ToLowerInvariant();

        public MerchantApp App(string key) => Apps.FirstOrDefault(a => string.Equals(a.Key, key, StringComparison.OrdinalIgnoreCase));

        public Member Member(int? id) => Members.FirstOrDefault(m => m.Id == id);

        public Member Find(string email) => Members.FirstOrDefault(m => string.Equals(m.Email, email?.Trim(), StringComparison.OrdinalIgnoreCase));

        public Member AddMember(string email, string password, Salutation salutation, string first, string last)
        {
            var member = new Member
            {
                Id = Members.Count + 1, Email = email.Trim().ToLowerInvariant(), Salutation = salutation, FirstName = first, LastName = last,
                PasswordHash = password == null ? null : Hash(email.Trim(), password),
            };
            Members.Add(member);
            return member;
        }

        public Card Card(int memberId, Guid programId)
        {
            var card = Cards.FirstOrDefault(c => c.MemberId == memberId && c.ProgramId == programId);
            if (card == null)
                Cards.Add(card = new Card { MemberId = memberId, ProgramId = programId });
            return card;
        }

        public Store()
        {
            Apps.Add(new MerchantApp { Key = ContainerKey, Title = "NORVINOR", Vendor = "NORVINOR", PromptLogin = false });

            var cafe = new MerchantApp { Key = "6f1c2b1e-8f53-4c5e-9a43-0c2d7e1b4a01", Title = "Bean There Café", Vendor = "Bean There Ltd", Color = "#6D4C41", Color2 = "#4E342E", UsesMessaging = true };
            var stamps = new LoyaltyProgram
            {
                Tile = new AppApiLoyaltyProgram { UniqueID = Guid.Parse("a3c9d4e2-1111-4b6a-8c9d-00000000c0f1"), Reward = "Free coffee" },
                Description = "Collect a stamp with every coffee: the fifth stamp is a free coffee.",
                PointsRequired = 5, MaxDailyScans = 3, MaxRepeats = 2,
                CongratsTitle = "Congratulations!", CongratsSubTitle = "Show this card at the counter to get your free coffee.",
                Codes = { ["BEAN-COUNTER-1"] = 1, ["BEAN-COUNTER-2"] = 1, ["BEAN-DOUBLE-DAY"] = 2 },
            };
            cafe.Programs.Add(stamps);
            var beans = new Offer { Tile = new AppApiOffer { UniqueID = Guid.Parse("b7e0a1d3-2222-4c1f-9e2a-00000000b0b1"), Title = "House beans 250 g", Description = "<p>Our house blend, roasted this week.</p>", Cost = 6.50m }, Codes = { "BEAN-COLLECT" } };
            cafe.Offers.Add(beans);
            cafe.Pages.AddRange(new[]
            {
                new AppApiPage { UniqueID = Guid.Parse("c1000000-0000-4000-8000-000000000001"), Code = "welcome", PageTypeCode = GetPageTypeCodeString(PageTypeCode.Standard), Title = "Welcome", SubTitle = "Coffee roasted on site", Body = "<h1>Welcome to Bean There</h1><p>Fresh coffee and cakes every day from 7 am.</p>", AllowLikes = true, LikeCountDisplayThreshold = 1, AllowComments = true },
                new AppApiPage
                {
                    UniqueID = Guid.Parse("c1000000-0000-4000-8000-000000000002"), Code = "menu", PageTypeCode = GetPageTypeCodeString(PageTypeCode.Standard), Title = "Our menu", IsContainer = true,
                    ChildPages =
                    {
                        new AppApiPage { UniqueID = Guid.Parse("c1000000-0000-4000-8000-000000000021"), PageTypeCode = GetPageTypeCodeString(PageTypeCode.Standard), Title = "Espresso", Body = "<p>A double shot of our house blend: 2.20</p>", AllowLikes = true, LikeCountDisplayThreshold = 1 },
                        new AppApiPage { UniqueID = Guid.Parse("c1000000-0000-4000-8000-000000000022"), PageTypeCode = GetPageTypeCodeString(PageTypeCode.Standard), Title = "Flat white", Body = "<p>Espresso with steamed milk: 3.10</p>" },
                    },
                },
                new AppApiPage
                {
                    UniqueID = Guid.Parse("c1000000-0000-4000-8000-000000000009"), Code = "cakes", PageTypeCode = GetPageTypeCodeString(PageTypeCode.Catalog), Title = "Cakes", IsContainer = true,
                    ChildPages =
                    {
                        new AppApiPage { UniqueID = Guid.Parse("c1000000-0000-4000-8000-000000000091"), PageTypeCode = GetPageTypeCodeString(PageTypeCode.Catalog), Title = "Carrot cake", Body = "<p>With walnuts: 3.40</p>", AllowLikes = true, LikeCountDisplayThreshold = 1 },
                        new AppApiPage { UniqueID = Guid.Parse("c1000000-0000-4000-8000-000000000092"), PageTypeCode = GetPageTypeCodeString(PageTypeCode.Catalog), Title = "Brownie", Body = "<p>Dark chocolate: 2.90</p>", AllowLikes = true, LikeCountDisplayThreshold = 1 },
                    },
                },
                new AppApiPage { UniqueID = Guid.Parse("c1000000-0000-4000-8000-000000000003"), Code = "loyalty", PageTypeCode = GetPageTypeCodeString(PageTypeCode.LOYALTY), Title = "Loyalty card" },
                new AppApiPage { UniqueID = Guid.Parse("c1000000-0000-4000-8000-000000000008"), Code = "redeem", PageTypeCode = GetPageTypeCodeString(PageTypeCode.REDEEM), Title = "Your beans", OfferUniqueID = beans.Tile.UniqueID },
                new AppApiPage { UniqueID = Guid.Parse("c1000000-0000-4000-8000-000000000004"), Code = "offer", PageTypeCode = GetPageTypeCodeString(PageTypeCode.OFFER), Title = "Buy our beans", OfferUniqueID = beans.Tile.UniqueID },
                new AppApiPage
                {
                    UniqueID = Guid.Parse("c1000000-0000-4000-8000-000000000005"), Code = "map", PageTypeCode = GetPageTypeCodeString(PageTypeCode.Map), Title = "Find us", Body = "<p>Opposite the station.</p>",
                    MapMetaData = new AppApiMapMetaData { VendorAddress = "12 Station Road, Leeds LS1 4DY", VendorAddressLat = 53.7949, VendorAddressLng = -1.5475 },
                },
                new AppApiPage
                {
                    UniqueID = Guid.Parse("c1000000-0000-4000-8000-000000000006"), Code = "contact", PageTypeCode = GetPageTypeCodeString(PageTypeCode.Contact), Title = "Contact us",
                    ContactMetaData = new AppApiContactMetaData { VendorAddress = "12 Station Road, Leeds LS1 4DY", VendorPhone = "0113 496 0000", VendorEmailAddress = "hello@beanthere.example", VendorWebsite = "beanthere.example" },
                },
                new AppApiPage { UniqueID = Guid.Parse("c1000000-0000-4000-8000-000000000007"), Code = "prices", PageTypeCode = GetPageTypeCodeString(PageTypeCode.Standard), Title = "Price list (PDF)", LinkUrl = "/files/price-list.pdf" },
            });
            Apps.Add(cafe);

            var grocer = new MerchantApp { Key = "9d2e4f60-3b7a-4f0e-8c11-2a5b6c7d8e02", Title = "Green Leaf Grocers", Vendor = "Green Leaf Co-op", Color = "#2E7D32", Color2 = "#1B5E20" };
            grocer.Programs.Add(new LoyaltyProgram
            {
                Tile = new AppApiLoyaltyProgram { UniqueID = Guid.Parse("d4f1e2a3-3333-4d5e-8f60-00000000e0e1"), Reward = "£5 off your shop" },
                Description = "A stamp for every shop over £20; ten stamps take £5 off.", PointsRequired = 10, MaxDailyScans = 1,
                CongratsTitle = "Well done!", CongratsSubTitle = "£5 comes off your next shop.", Codes = { ["LEAF-TILL"] = 1 },
            });
            grocer.Pages.Add(new AppApiPage { UniqueID = Guid.Parse("e1000000-0000-4000-8000-000000000001"), PageTypeCode = GetPageTypeCodeString(PageTypeCode.Standard), Title = "This week", Body = "<p>Local apples, 1.50 a kilo.</p>" });
            grocer.Pages.Add(new AppApiPage { UniqueID = Guid.Parse("e1000000-0000-4000-8000-000000000002"), PageTypeCode = GetPageTypeCodeString(PageTypeCode.LOYALTY), Title = "Stamp card" });
            Apps.Add(grocer);

            var ana = AddMember("ana@example.org", "Secret#2024", Salutation.Ms, "Ana", "Lopez");
            cafe.Members.Add(ana.Id);
            cafe.Messages.Add(new Message { MemberId = ana.Id, Data = new AppApiMessage { UniqueID = Guid.Parse("f1000000-0000-4000-8000-000000000001"), Title = "Your order", Body = "Your beans are ready to collect." } });

            Documents["price-list.pdf"] = Encoding.ASCII.GetBytes(
                "%PDF-1.4\n1 0 obj<</Type/Catalog/Pages 2 0 R>>endobj\n2 0 obj<</Type/Pages/Kids[3 0 R]/Count 1>>endobj\n" +
                "3 0 obj<</Type/Page/Parent 2 0 R/MediaBox[0 0 300 144]/Contents 4 0 R/Resources<</Font<</F1 5 0 R>>>>>>endobj\n" +
                "4 0 obj<</Length 58>>stream\nBT /F1 12 Tf 20 100 Td (Bean There price list: espresso 2.20) Tj ET\nendstream endobj\n" +
                "5 0 obj<</Type/Font/Subtype/Type1/BaseFont/Helvetica>>endobj\ntrailer<</Root 1 0 R>>\n%%EOF\n");
        }
    }
}
