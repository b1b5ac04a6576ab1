/*
 * Represents a user account: identity and contact details, password, access level ID, stored card
 * fields, flags for CVV requests, activity, accepted terms and test accounts, and creation and
 * update dates. It also links the user to invoices, funds, fund requests, addresses, products,
 * payouts, listings, courier history, state history and tickets. The copy constructor copies the
 * 17 scalar properties and leaves all ten lists null.
 */
using System;
using System.Collections.Generic;

namespace MobileApp.BLL
{
    public class User
    {
        public long ID { get; set; }
        public string Name { get; set; }
        public string LastName { get; set; }
        public string ContactNumber { get; set; }
        public string Email { get; set; }
        public string Password { get; set; }
        public string IDNumber { get; set; }
        /// <summary>
        /// Refers to an AccessLevel by its ID; AccessLevel.Users gives the reverse side.
        /// </summary>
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
        public List<Invoice> Invoices { get; set; }
        public List<UserFund> UserFunds { get; set; }
        public List<UserFundsRequest> UserFundsRequest { get; set; }
        public List<UserAddres> UserAddress { get; set; }
        public List<Product> Products { get; set; }
        public List<Payout> Payout { get; set; }
        public List<ProductListing> ProductListings { get; set; }
        public List<ProductCourierHistory> ProductCourierHistory { get; set; }
        public List<StateHistory> StateHistory { get; set; }
        public List<Ticket> Tickets { get; set; }

        public User()
        {
        }

        /// <summary>
        /// Requires other to be non-null; a property added above needs its own line here or copies
        /// keep its default.
        /// </summary>
        public User(User other)
        {
            this.ID = other.ID;
            this.Name = other.Name;
            this.LastName = other.LastName;
            this.ContactNumber = other.ContactNumber;
            this.Email = other.Email;
            this.Password = other.Password;
            this.IDNumber = other.IDNumber;
            this.AccessLevelID = other.AccessLevelID;
            this.DateAdded = other.DateAdded;
            this.UpdateDate = other.UpdateDate;
            this.CardNumber = other.CardNumber;
            this.Expiry = other.Expiry;
            this.CVV = other.CVV;
            this.RequestCVV = other.RequestCVV;
            this.IsActive = other.IsActive;
            this.TermsAccepted = other.TermsAccepted;
            this.IsTestAccount = other.IsTestAccount;
        }
    }
}
