// The canvassing back end's data, in memory: volunteers, their sessions and devices, campaigns with their streets,
// addresses and residents, and the visits saved. Part of the stand-in server (see Program.cs).
namespace CanvassServer
{
    public class User
    {
        public int UserID { get; set; }
        public string UserName { get; set; }
        public string Mobile { get; set; }
        public string Email { get; set; }
        public string Code { get; set; }
        public DateTime CodeExpires { get; set; }
    }

    public record Session(User User, string DeviceID, DateTime Expires);

    public record Street(int StreetID, string StreetName, string StreetType, string Habitation, string Locality, int Postcode);

    public record Resident(int FeedbackID, string GivenName, string Surname, string Gender, string Age);

    public class ContactItem
    {
        public int FeedbackID { get; set; }
        public int ContactItemID { get; set; }
        public int FeedbackContactID { get; set; }
        public string SourceDate { get; set; }
        public string Type { get; set; }
        public int Code { get; set; }
        public int SubCode { get; set; }
        public string Text { get; set; }
        public int DataSourceID { get; set; }
        public int CreatedBy { get; set; }
        public int? UpdatedBy { get; set; }
        public DateTime CreatedDate { get; set; }
    }

    public class Address
    {
        public int AddressID { get; set; }
        public int StreetID { get; set; }
        public string FlatNumber { get; set; }
        public string StreetNumber { get; set; }
        public long MeshblockCode { get; set; }
        public decimal Lat { get; set; }
        public decimal Long { get; set; }
        public List<Resident> Residents { get; set; } = new List<Resident>();
        // What the campaign knew of the household before this server's visits.
        public List<string> History { get; set; } = new List<string>();
        public List<ContactItem> Items { get; set; } = new List<ContactItem>();
    }

    public class Campaign
    {
        public int CampaignID { get; set; }
        public int ElectorateID { get; set; }
        public string Name { get; set; }
        public DateTime StartDate { get; set; }
        public DateTime EndDate { get; set; }
        public int DivType { get; set; }
        public string DivisionName { get; set; }
        public string State { get; set; }
        public bool Active { get; set; }
        public string TalkingPoints { get; set; }
        public int CampaignType { get; set; }
        public string CoordinatorEmail { get; set; }
        public List<string> Volunteers { get; set; } = new List<string>();
        public List<Street> Streets { get; set; } = new List<Street>();
        public List<Address> Addresses { get; set; } = new List<Address>();
    }

    public record Visit(int CompletedID, int CampaignID, int AddressID, string UserName, DateTime Saved, string Status, List<ContactItem> Items);

    public class Store
    {
        // A vote's party code and its place in an address's indicator ("undecided, National, Labor, Independent,
        // swinger, Greens, One Nation, LNP, Palmer United", the order the app colours them in).
        static readonly Dictionary<int, int> IndicatorPlace = new Dictionary<int, int>
        {
            { 2, 1 }, { 3, 2 }, { 5, 3 }, { 9, 3 }, { 8, 4 }, { 10, 5 }, { 13, 6 }, { 1, 7 }, { 23, 7 }, { 26, 8 }
        };

        public List<User> Users { get; } = new List<User>
        {
            new User { UserID = 7, UserName = "ana", Mobile = "+61 412 345 789", Email = "ana@volunteers.example" },
            new User { UserID = 8, UserName = "ben", Mobile = "+61 498 765 432", Email = "ben@volunteers.example" }
        };

        public Dictionary<string, Session> Tokens { get; } = new Dictionary<string, Session>();
        public Dictionary<string, Dictionary<string, string>> Devices { get; } = new Dictionary<string, Dictionary<string, string>>();
        public List<Visit> Visits { get; } = new List<Visit>();
        public int LastVisitID { get; set; }
        public int LastItemID { get; set; } = 1000;
        public List<Campaign> Campaigns { get; }

        public Store()
        {
            var today = DateTime.UtcNow.Date;
            Campaigns = new List<Campaign>
            {
                new Campaign
                {
                    CampaignID = 1, ElectorateID = 12, Name = "North Ward Doorknock", StartDate = today.AddDays(-3), EndDate = today.AddDays(30),
                    DivType = 3, DivisionName = "Sydney", State = "NSW", Active = true, CampaignType = 2, CoordinatorEmail = "north.ward@campaign.example",
                    TalkingPoints = "<p><b>Parks</b>: keep Hyde Park open late.</p><p><b>Transport</b>: more buses on George St.</p>",
                    Volunteers = { "ana", "ben" },
                    Streets = { new Street(3, "George", "St", null, "Sydney", 2000), new Street(4, "Pitt", "St", null, "Sydney", 2000) },
                    Addresses =
                    {
                        new Address
                        {
                            AddressID = 100, StreetID = 3, StreetNumber = "483", MeshblockCode = 10000010000, Lat = -33.8732m, Long = 151.2061m,
                            Residents = { new Resident(11, "Maria", "Rossi", "Female", "34"), new Resident(12, "Luca", "Rossi", "Male", "36") },
                            History = { "Letterbox drop, March 2023" },
                            Items = { new ContactItem { FeedbackID = 11, ContactItemID = 901, Type = "Local Issue", Text = "Street lighting", CreatedDate = today.AddYears(-1) } }
                        },
                        new Address
                        {
                            AddressID = 101, StreetID = 3, StreetNumber = "501", MeshblockCode = 10000010000, Lat = -33.8741m, Long = 151.2066m,
                            Residents = { new Resident(13, "Grace", "Nguyen", "Female", "52") }
                        },
                        new Address
                        {
                            AddressID = 102, StreetID = 4, FlatNumber = "4/", StreetNumber = "200", MeshblockCode = 10000020000, Lat = -33.8700m, Long = 151.2090m,
                            Residents = { new Resident(14, "Tom", "Baker", "Male", "41"), new Resident(15, "Emma", "Baker", "Female", "39"), new Resident(16, "Sam", "Baker", "Male", "19") }
                        }
                    }
                },
                new Campaign
                {
                    CampaignID = 2, ElectorateID = 13, Name = "South Ward Doorknock", StartDate = today.AddDays(3), EndDate = today.AddDays(40),
                    DivType = 3, DivisionName = "Redfern", State = "NSW", Active = true, CampaignType = 2, CoordinatorEmail = "south.ward@campaign.example",
                    TalkingPoints = "", Volunteers = { "ana" },
                    Streets = { new Street(5, "Regent", "St", null, "Redfern", 2016) },
                    Addresses =
                    {
                        new Address
                        {
                            AddressID = 200, StreetID = 5, StreetNumber = "120", MeshblockCode = 10000030000, Lat = -33.8930m, Long = 151.2020m,
                            Residents = { new Resident(21, "Omar", "Haddad", "Male", "47") }
                        }
                    }
                }
            };
        }

        // The campaign when the volunteer is on it.
        public Campaign Campaign(int campaignId, User user) =>
            Campaigns.FirstOrDefault(c => c.CampaignID == campaignId && c.Volunteers.Contains(user.UserName));

        public Visit LastVisit(Campaign campaign, Address address) =>
            Visits.LastOrDefault(v => v.CampaignID == campaign.CampaignID && v.AddressID == address.AddressID);

        public string Status(Campaign campaign, Address address) => LastVisit(campaign, address)?.Status ?? "None";

        // How the residents mean to vote: a count per place ("2,,1"), each resident by their latest vote, undecided first.
        public string Indicator(Campaign campaign, Address address)
        {
            var items = LastVisit(campaign, address)?.Items ?? address.Items;
            var counts = new int[9];
            foreach (var resident in address.Residents)
            {
                var vote = items.LastOrDefault(i => i.FeedbackID == resident.FeedbackID && i.Type.EndsWith(" Vote") && IndicatorPlace.ContainsKey(i.Code));
                counts[vote == null ? 0 : IndicatorPlace[vote.Code]]++;
            }
            return string.Join(",", counts.Select(c => c == 0 ? "" : c.ToString())).TrimEnd(',');
        }
    }
}
