/*
 * Models customer accounts: CustomerAccounts wraps a list of CustomerAccount, and each account
 * holds contact and address fields plus its own lists of sites and contacts. Every list property
 * is backed by a field that starts as an empty list, so a new object can be read and appended to
 * without null checks.
 */
using System;
using System.Collections.Generic;

namespace ValtaTra.Engage.Models
{
    public class CustomerAccounts : BaseModel
    {
        private List<CustomerAccount> _accounts = new List<CustomerAccount>();
        public List<CustomerAccount> AccountsList
        {
            get
            {
                return _accounts;
            }
            // Replaces the whole list; assigning null makes the getter return null from then on.
            set
            {
                _accounts = value;
            }
        }
    }

    public class CustomerAccount
    {
        public long AccountId { get; set; }
        public string AccountNo { get; set; }
        public string AccountName { get; set; }
        public string AccountNameAlt { get; set; }
        public string CustomerName { get; set; }
        public string CustomerNameAlt { get; set; }
        public decimal CustomerBalance { get; set; }
        /// <summary>
        /// Nullable, so an account with no recorded birth date holds null rather than
        /// DateTime.MinValue.
        /// </summary>
        public DateTime? DOB { get; set; }
        public string PostalAddress { get; set; }
        public string PostalAddressAlt { get; set; }
        public string PhoneSTD { get; set; }
        public string PhoneNo { get; set; }
        public string MobileSTD { get; set; }
        public string MobileNo { get; set; }
        public string Email { get; set; }
        public string Address { get; set; }
        public string Suburb { get; set; }
        public string CityTown { get; set; }
        public string State { get; set; }
        public string PostCode { get; set; }
        public string PreferredLanguage { get; set; }
        public string PreferredLanguageCode { get; set; }
        public List<Site> SitesList
        {
            get
            {
                return _sites;
            }
            set
            {
                _sites = value;
            }
        }
        public List<Contact> ContactsList
        {
            get
            {
                return _contacts;
            }
            set
            {
                _contacts = value;
            }
        }
        /// <summary>
        /// Declared below the properties that read them; field initializers run before any
        /// constructor body, so each new instance has both lists before its properties are used.
        /// </summary>
        private List<Site> _sites = new List<Site>();
        private List<Contact> _contacts = new List<Contact>();
    }
}
