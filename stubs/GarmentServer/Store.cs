// The garment marketplace's data, in memory: users with their addresses and cards, the product catalogue (categories
// with their types, conditions), products with their photos, listings and the sales they go through, courier branches
// and bookings, tickets, countries. Part of the stand-in server (see Program.cs).
using System.Text.Json.Serialization;

namespace GarmentServer
{
    /// <summary>A call the server refuses: answered 400 with the reason the app shows.</summary>
    public class Refused : Exception
    {
        public Refused(string reason) : base(reason)
        {
        }
    }

    public class UserAddres
    {
        public long ID { get; set; }
        public long UserID { get; set; }
        public string FormattedAddress { get; set; }
        public string Political { get; set; }
        public string Town { get; set; }
        public string Place { get; set; }
        public decimal Lat { get; set; }
        public decimal Lng { get; set; }
        public DateTime DateAdded { get; set; }
        public DateTime UpdateDate { get; set; }
        public bool IsActive { get; set; }
    }

    public class User
    {
        public long ID { get; set; }
        public string Name { get; set; }
        public string LastName { get; set; }
        public string ContactNumber { get; set; }
        public string Email { get; set; }
        public string Password { get; set; }
        public string IDNumber { get; set; }
        public long AccessLevelID { get; set; }
        public DateTime DateAdded { get; set; }
        public DateTime UpdateDate { get; set; }
        public string CardNumber { get; set; }
        public string Expiry { get; set; }
        public string CVV { get; set; }
        public bool RequestCVV { get; set; }
        public bool IsActive { get; set; }
        public bool TermsAccepted { get; set; }
        public bool IsTestAccount { get; set; }
        public List<UserAddres> UserAddress { get; set; } = new List<UserAddres>();

        // The card the payment gateway last approved for this user, the money earned from sales, the device's push key.
        [JsonIgnore] public string ValidatedCard { get; set; }
        [JsonIgnore] public decimal Funds { get; set; }
        [JsonIgnore] public string NotificationKey { get; set; }

        [JsonIgnore] public UserAddres Address => UserAddress.FirstOrDefault(a => a.IsActive && !string.IsNullOrWhiteSpace(a.FormattedAddress));

        [JsonIgnore] public bool HasCard => !string.IsNullOrEmpty(CardNumber) && CardNumber == ValidatedCard;
    }

    public record ProductType(long ID, long ProductCatagoryID, string Name);

    public record ProductCatagory(long ID, string Name, List<ProductType> ProductTypes);

    public record Condition(long ID, string Name);

    public class Product
    {
        public long ID { get; set; }
        public string Description { get; set; }
        public long Weight { get; set; }
        public long ProductCatagoryID { get; set; }
        public long? ProductTypeID { get; set; }
        public long ConditionID { get; set; }
        public decimal Deposit { get; set; }
        public decimal Price { get; set; }
        public decimal ServiceFee { get; set; }
        public bool Front { get; set; }
        public bool Back { get; set; }
        public bool Side { get; set; }
        public long UserID { get; set; }
        public int IsRentOrSale { get; set; }
        public DateTime AddDate { get; set; }
        public DateTime UpdateDate { get; set; }
        public bool IsActive { get; set; }
        public string BustSize { get; set; }
        public string WasteSize { get; set; }
        public decimal ItemValue { get; set; }
        public decimal AdminFee { get; set; }
        public bool Gender { get; set; }
        public bool IsPublished { get; set; }
        public bool IsTestAccount { get; set; }
        public string FrontImg { get; set; }
        public string BackImg { get; set; }
        public string SideImg { get; set; }
    }

    /// <summary>A courier service offered for a delivery (the app's Rates).</summary>
    public record Rate(decimal Price, string Key, string DueDate, string Name);

    /// <summary>A product put up in the store, and the sale it goes through (its state and the courier's legs).</summary>
    public class Listing
    {
        public long ID { get; set; }
        public long ProductID { get; set; }
        public long OwnerID { get; set; }
        public long? BuyerID { get; set; }
        public long StateID { get; set; } = Store.Listed;
        public DateTime SaleDate { get; set; }
        public List<Rate> Rates { get; set; } = new List<Rate>();
        public string ServiceKey { get; set; }
        public decimal CourierPrice { get; set; }
        public string WaybillNumber { get; set; }
        public DateTime? DeliveryDate { get; set; }
        public List<string> History { get; } = new List<string>();
    }

    public record Branch(string Code, string AreaName, string Suburb, string City, int FirstPostalCode, int LastPostalCode);

    public record Booking(string Waybill, long ListingID, string Service, string From, string To, DateTime Due, bool IsReturn);

    public class Store
    {
        public const long Listed = 1, AwaitingPayment = 2, InTransit = 3, Delivered = 4, Rejected = 5, Returning = 6,
            ReturnedToOwner = 7, Completed = 8, ReturnAccepted = 9, Disputed = 10;

        public static readonly Dictionary<long, string> StateNames = new Dictionary<long, string>
        {
            { Listed, "Listed" }, { AwaitingPayment, "Awaiting payment" }, { InTransit, "In transit" }, { Delivered, "Delivered: accept or reject the parcel" },
            { Rejected, "Rejected: return it to the sender" }, { Returning, "Returning to the sender" }, { ReturnedToOwner, "Returned: check the parcel" },
            { Completed, "Completed" }, { ReturnAccepted, "Returned to the owner" }, { Disputed, "Disputed" }
        };

        public List<User> Users { get; } = new List<User>();
        public List<Product> Products { get; } = new List<Product>();
        public List<Listing> Listings { get; } = new List<Listing>();
        public List<Booking> Bookings { get; } = new List<Booking>();
        public Dictionary<string, byte[]> Images { get; } = new Dictionary<string, byte[]>();
        public List<string> Tickets { get; } = new List<string>();
        public long LastID { get; set; } = 100;

        public List<ProductCatagory> Catagories { get; } = new List<ProductCatagory>
        {
            new ProductCatagory(1, "Dresses", new List<ProductType> { new ProductType(1, 1, "Evening"), new ProductType(2, 1, "Cocktail"), new ProductType(3, 1, "Wedding") }),
            new ProductCatagory(2, "Suits", new List<ProductType> { new ProductType(4, 2, "Two-piece"), new ProductType(5, 2, "Tuxedo") }),
            new ProductCatagory(3, "Skirts", new List<ProductType> { new ProductType(6, 3, "Pencil"), new ProductType(7, 3, "A-line") })
        };

        public List<Condition> Conditions { get; } = new List<Condition>
        {
            new Condition(1, "New with tags"), new Condition(2, "Like new"), new Condition(3, "Good"), new Condition(4, "Fair")
        };

        public List<Branch> Branches { get; } = new List<Branch>
        {
            new Branch("CPT01", "Cape Town City Bowl", "Gardens", "Cape Town", 8000, 8001),
            new Branch("CPT02", "Atlantic Seaboard", "Sea Point", "Cape Town", 8005, 8060),
            new Branch("JHB01", "Johannesburg Central", "Braamfontein", "Johannesburg", 2000, 2099),
            new Branch("JHB02", "Sandton", "Sandown", "Johannesburg", 2146, 2199),
            new Branch("DBN01", "Durban Central", "Berea", "Durban", 4000, 4099),
            new Branch("PTA01", "Pretoria Central", "Arcadia", "Pretoria", 1, 199)
        };

        public List<(string Name, string Code)> Countries { get; } = new List<(string, string)>
        {
            ("South Africa", "ZA"), ("Namibia", "NA"), ("Botswana", "BW"), ("Lesotho", "LS"), ("Eswatini", "SZ"), ("Zimbabwe", "ZW"), ("Mozambique", "MZ")
        };

        public Store()
        {
            // A seller with items in the store, her address and card on file.
            var seller = new User
            {
                ID = 1, Name = "Lindiwe", LastName = "Dube", Email = "lindiwe@example.org", Password = "Secret#1", ContactNumber = "+27 82 555 0101",
                AccessLevelID = 2, IsActive = true, TermsAccepted = true, CardNumber = "4111111111111111", Expiry = "122030", CVV = "123",
                ValidatedCard = "4111111111111111", DateAdded = DateTime.Now.AddMonths(-6), UpdateDate = DateTime.Now.AddMonths(-6)
            };
            seller.UserAddress.Add(new UserAddres
            {
                ID = 1, UserID = 1, IsActive = true, Political = "Cape Town", Town = "Atlantic Seaboard", Place = "CPT02",
                FormattedAddress = "{\"Address\":\"12 Beach Road\\nSea Point\\nCape Town\",\"Country\":\"South Africa\",\"PostalCode\":\"8005\"}"
            });
            Users.Add(seller);
            Seed(seller, "Red silk evening gown", 1, 1, 2, 2, 0, 1200, "Medium", "30", false);
            Seed(seller, "Navy tuxedo with bow tie", 2, 5, 1, 1, 1500, 450, "Large", "36", true);
            Seed(seller, "Black pencil skirt", 3, 6, 3, 2, 0, 250, "Small", "28", false);
        }

        void Seed(User owner, string description, long catagory, long type, long condition, int rentOrSale, decimal deposit, decimal price, string bust, string waist, bool gender)
        {
            var product = new Product
            {
                ID = ++LastID, Description = description, ProductCatagoryID = catagory, ProductTypeID = type, ConditionID = condition, IsRentOrSale = rentOrSale,
                Deposit = deposit, Price = price, BustSize = bust, WasteSize = waist, Gender = gender, Weight = 1, UserID = owner.ID, IsActive = true,
                AddDate = DateTime.Now.AddMonths(-1), UpdateDate = DateTime.Now.AddMonths(-1)
            };
            Fees(product);
            Products.Add(product);
            Publish(product);
        }

        public User User(long id) => Users.FirstOrDefault(u => u.ID == id) ?? throw new Refused("Unknown user");

        public Product Product(long id) => Products.FirstOrDefault(p => p.ID == id && p.IsActive) ?? throw new Refused("Unknown item");

        public Listing Listing(long id) => Listings.FirstOrDefault(l => l.ID == id) ?? throw new Refused("Unknown sale");

        // The marketplace's fees on an item's price: renting 12.5 % service and 5 % admin, selling 10 % and 5 %.
        public static void Fees(Product product)
        {
            product.ServiceFee = product.Price * (product.IsRentOrSale == 1 ? .125m : .1m);
            product.AdminFee = product.Price * .05m;
            product.ItemValue = product.Deposit + product.Price + product.ServiceFee;
        }

        // What the buyer pays for the item: deposit (rentals), price and service fee.
        public static decimal Total(Product product) => (product.IsRentOrSale == 1 ? product.Deposit : 0) + product.Price + product.ServiceFee;

        public bool CanPublish(Product product) => product.IsActive && !product.IsPublished && product.Front && product.Price > 0;

        public void Publish(Product product)
        {
            product.IsPublished = true;
            Listings.Add(new Listing { ID = ++LastID, ProductID = product.ID, OwnerID = product.UserID, SaleDate = DateTime.Now });
        }

        // Courier services between the owner's and the buyer's addresses: same-day within one branch, overnight, and
        // road freight, dearer for parcels over 2 kg.
        public List<Rate> Quote(Product product, User from, User to)
        {
            var surcharge = Math.Max(0, product.Weight - 2) * 10m;
            var rates = new List<Rate>();
            if (from.Address.Place == to.Address.Place)
                rates.Add(new Rate(150 + surcharge, "SDX", DateTime.Today.ToString("yyyy/MM/dd"), "Same Day Express"));
            rates.Add(new Rate(95 + surcharge, "ONX", DateTime.Today.AddDays(1).ToString("yyyy/MM/dd"), "Overnight Express"));
            rates.Add(new Rate(60 + surcharge, "ECO", DateTime.Today.AddDays(3).ToString("yyyy/MM/dd"), "Economy Road"));
            return rates;
        }

        // Books a courier leg (the courier's stand-in: the request is recorded and printed).
        public Booking Book(Listing listing, Rate rate, User from, User to, bool isReturn)
        {
            var booking = new Booking($"WB{++LastID:D8}", listing.ID, rate.Key, AddressText(from), AddressText(to), DateTime.ParseExact(rate.DueDate, "yyyy/MM/dd", null), isReturn);
            Bookings.Add(booking);
            Console.WriteLine($"[courier] {(isReturn ? "Return" : "Collection")} booked: {rate.Name}, waybill {booking.Waybill}, from {booking.From} to {booking.To}, due {rate.DueDate}");
            return booking;
        }

        public static string AddressText(User user) =>
            user.Address == null ? "(no address)" : $"{user.Address.Town} ({user.Address.Place}), {user.Address.Political}";

        public object ViewChart(Listing listing)
        {
            var product = Products.First(p => p.ID == listing.ProductID);
            return new
            {
                product.ID, SaleId = listing.ID, product.Description, product.ProductCatagoryID, product.ProductTypeID, product.ConditionID,
                Condition = Conditions.FirstOrDefault(c => c.ID == product.ConditionID)?.Name, UserID = listing.BuyerID, listing.SaleDate,
                RentOrSalePrice = Total(product), product.IsRentOrSale, product.BustSize, product.WasteSize, product.Gender, HasBack = product.Back,
                HasSide = product.Side, product.FrontImg, product.BackImg, product.SideImg, product.ServiceFee, product.Deposit, product.Price,
                listing.OwnerID, product.IsTestAccount
            };
        }

        public object ViewItem(Product product)
        {
            var catagory = Catagories.FirstOrDefault(c => c.ID == product.ProductCatagoryID);
            return new
            {
                product.ID, product.UserID, product.UpdateDate, product.Description, Catagory = catagory?.Name,
                CatagoryType = catagory?.ProductTypes.FirstOrDefault(t => t.ID == product.ProductTypeID)?.Name,
                Condition = Conditions.FirstOrDefault(c => c.ID == product.ConditionID)?.Name, product.IsActive, CatagoryID = product.ProductCatagoryID,
                SubCatagoryID = product.ProductTypeID, product.BustSize, product.WasteSize, product.IsPublished, product.IsTestAccount,
                product.FrontImg, product.BackImg, product.SideImg
            };
        }

        public object ViewProductListing(Listing listing)
        {
            var product = Products.First(p => p.ID == listing.ProductID);
            return new
            {
                IsEnabled = true, listing.ID, UserID = listing.BuyerID, listing.OwnerID, listing.ProductID, product.Deposit, product.Price, product.ServiceFee,
                product.AdminFee, Total = Total(product) + listing.CourierPrice, listing.CourierPrice, listing.ServiceKey,
                ServiceJson = System.Text.Json.JsonSerializer.Serialize(listing.Rates), product.Description, listing.StateID, State = StateNames[listing.StateID],
                product.Gender, listing.DeliveryDate, product.IsRentOrSale, product.FrontImg, product.BackImg, product.SideImg
            };
        }
    }
}
