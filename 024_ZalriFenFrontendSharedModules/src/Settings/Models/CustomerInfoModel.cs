/*
 * Holds a customer's identity, address, contact and investor-profile data as plain settable
 * properties. The constructor gives every string an empty value and every date DateTime.MinValue.
 * As a result, a new instance has no null strings, and an unset date cannot be told apart from an
 * assigned MinValue.
 */
using ZalriFen.Frontend.Shared.Modules.Settings.Enums;
using System;

namespace ZalriFen.Frontend.Shared.Modules.Settings.Models
{
    public class CustomerInfoModel
    {
        public string CustomerNumber { get; set; }
        public string Title { get; set; }
        public int TitleKon { get; set; }
        public string Name { get; set; }
        public string LastName { get; set; }
        public DateTime DateOfBirth { get; set; }
        public string ZipCode { get; set; }
        public string Residence { get; set; }
        public string Street { get; set; }
        public string StreetNumber { get; set; }
        public string Bus { get; set; }
        public string Country { get; set; }
        public string NationalIdentificationNumber { get; set; }
        public DateTime ExpirationDateEId { get; set; }
        public string Profession { get; set; }
        public string MaritalStatus { get; set; }
        public string BusinessNumber { get; set; }
        public string NationalityKox { get; set; }
        public string Nationality { get; set; }
        public string PhoneNumber { get; set; }
        /// <summary>
        /// Each contact string (phone, cellphone, email) is paired with a nullable coordinate id.
        /// The constructor sets the ids to null and the strings to empty.
        /// </summary>
        public int? PhoneNumberCoordinateId { get; set; }
        public string CellphoneNumber { get; set; }
        public int? CellphoneNumberCoordinateId { get; set; }
        public string Email { get; set; }
        public int? EmailCoordinateId { get; set; }
        public InvestorProfile InvestorProfile { get; set; }
        public string InvestorProfileDescription { get; set; }
        public DateTime InvestorProfileDate { get; set; }
        public bool IsMinor { get; set; }
        /// <summary>
        /// Sets explicit defaults: strings empty, nullable ids null, dates MinValue,
        /// InvestorProfile at Blank and TitleKon at 0. IsMinor keeps its default of false. Code
        /// reading a fresh instance can use string.IsNullOrEmpty without a null guard.
        /// </summary>
        public CustomerInfoModel()
        {
            CustomerNumber = string.Empty;
            Title = string.Empty;
            TitleKon = 0;
            Name = string.Empty;
            LastName = string.Empty;
            ZipCode = string.Empty;
            Residence = string.Empty;
            Street = string.Empty;
            StreetNumber = string.Empty;
            Bus = string.Empty;
            Country = string.Empty;
            NationalIdentificationNumber = string.Empty;
            // new DateTime() equals DateTime.MinValue, so all three dates on a new instance
            // compare equal to DateTime.MinValue.
            ExpirationDateEId = new DateTime();
            Profession = string.Empty;
            MaritalStatus = string.Empty;
            BusinessNumber = string.Empty;
            Nationality = string.Empty;
            NationalityKox = string.Empty;
            PhoneNumber = string.Empty;
            PhoneNumberCoordinateId = null;
            CellphoneNumber = string.Empty;
            CellphoneNumberCoordinateId = null;
            Email = string.Empty;
            EmailCoordinateId = null;
            // The profile starts at the Blank member, with an empty description and a MinValue
            // date to match.
            InvestorProfile = InvestorProfile.Blank;
            InvestorProfileDescription = string.Empty;
            InvestorProfileDate = new DateTime();
            DateOfBirth = new DateTime();
        }
    }
}
