/*
 * Holds one saved beneficiary: account number, BIC, name and address, default statement and
 * amount, SEPA and IBAN flags, usage count and date, and signing state. The constructor gives
 * every string an empty default, Id -1, minimum dates and the Unsigned status, so two freshly
 * built models compare equal. Clone makes a copy, and Equals and GetHashCode treat two models as
 * the same only when all twenty properties match, so a clone equals its source until a property on
 * either one changes.
 */
using System;
using System.Collections.Generic;
using QuaroNo.Interfaces;
using ZalriFen.Frontend.Shared.Modules.Beneficiaries.Enums;

namespace ZalriFen.Frontend.Shared.Modules.Beneficiaries.Models
{
    public class BeneficiaryModel : IListItem
    {
        public int Id { get; set; }
        public string Index { get; set; }
        public string BankAccountNumber { get; set; }
        public string Bic { get; set; }
        public string Name { get; set; }
        public string Address { get; set; }
        public string PostalCode { get; set; }
        public string City { get; set; }
        public string Country { get; set; }
        public string CountryIso { get; set; }
        public string DefaultStatement { get; set; }
        public bool DefaultStatementIsOgm { get; set; }
        public decimal DefaultAmount { get; set; }
        public string DefaultCurrencyIso { get; set; }
        public bool IsSepa { get; set; }
        public bool IsIban { get; set; }
        public long TimesUsed { get; set; }
        public DateTime DateLastUsed { get; set; }
        public BeneficiarySigningStatus BeneficiarySigningStatus { get; set; }
        public DateTime DateSigned { get; set; }
        /// <summary>
        /// DefaultAmount is the only property not set here and stays at the decimal default of 0.
        /// IsSepa, IsIban, TimesUsed and DefaultStatementIsOgm are set to the values they would
        /// already have.
        /// </summary>
        public BeneficiaryModel()
        {
            this.BankAccountNumber = string.Empty;
            this.Bic = string.Empty;
            this.Index = string.Empty;
            this.Name = string.Empty;
            this.Address = string.Empty;
            this.PostalCode = string.Empty;
            this.City = string.Empty;
            this.CountryIso = string.Empty;
            this.Country = string.Empty;
            this.IsSepa = false;
            this.IsIban = false;
            this.DateLastUsed = DateTime.MinValue;
            this.TimesUsed = 0;
            this.DefaultStatement = string.Empty;
            this.DefaultStatementIsOgm = false;
            this.DefaultCurrencyIso = string.Empty;
            this.BeneficiarySigningStatus = BeneficiarySigningStatus.Unsigned;
            this.DateSigned = DateTime.MinValue;
            Id = -1;
        }
        /// <summary>
        /// MemberwiseClone copies every property value in one step. Setting a property on the copy
        /// leaves the original untouched, and the fresh copy equals the original under Equals.
        /// </summary>
        public BeneficiaryModel Clone()
        {
            return (BeneficiaryModel)this.MemberwiseClone();
        }

        /// <summary>
        /// Returns false for null or for any object that is not a BeneficiaryModel, then compares
        /// all twenty properties. Strings compare ordinally and case-sensitively, so a Name of "x"
        /// and one of "X" differ, while a DefaultAmount of 10m equals 10.00m because decimal
        /// equality ignores scale. Any property added to the class must be added here and in
        /// GetHashCode to keep the two consistent.
        /// </summary>
        public override bool Equals(object obj)
        {
            var item = obj as BeneficiaryModel;

            return item != null &&
                   Bic == item.Bic &&
                   Index == item.Index &&
                   Name == item.Name &&
                   Address == item.Address &&
                   PostalCode == item.PostalCode &&
                   City == item.City &&
                   CountryIso == item.CountryIso &&
                   Country == item.Country &&
                   IsSepa == item.IsSepa &&
                   IsIban == item.IsIban &&
                   DateLastUsed == item.DateLastUsed &&
                   TimesUsed == item.TimesUsed &&
                   DefaultStatement == item.DefaultStatement &&
                   DefaultStatementIsOgm == item.DefaultStatementIsOgm &&
                   DefaultAmount == item.DefaultAmount &&
                   DefaultCurrencyIso == item.DefaultCurrencyIso &&
                   BeneficiarySigningStatus == item.BeneficiarySigningStatus &&
                   DateSigned == item.DateSigned &&
                   Id == item.Id &&
                   BankAccountNumber == item.BankAccountNumber;
        }

        /// <summary>
        /// Folds the same twenty properties into one int by repeated multiply-and-add; the
        /// arithmetic wraps on overflow in the default unchecked context, and a null string
        /// contributes 0. Equal models feed in equal values and so get equal hashes. The properties
        /// are mutable, though, so a model must not be changed while it is a key in a hash set or
        /// dictionary.
        /// </summary>
        public override int GetHashCode()
        {
            var hashCode = 621468582;
            hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(Bic);
            hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(Index);
            hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(Name);
            hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(Address);
            hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(PostalCode);
            hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(City);
            hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(CountryIso);
            hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(Country);
            hashCode = hashCode * -1521134295 + IsSepa.GetHashCode();
            hashCode = hashCode * -1521134295 + IsIban.GetHashCode();
            hashCode = hashCode * -1521134295 + DateLastUsed.GetHashCode();
            hashCode = hashCode * -1521134295 + TimesUsed.GetHashCode();
            hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(DefaultStatement);
            hashCode = hashCode * -1521134295 + DefaultStatementIsOgm.GetHashCode();
            hashCode = hashCode * -1521134295 + DefaultAmount.GetHashCode();
            hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(DefaultCurrencyIso);
            hashCode = hashCode * -1521134295 + BeneficiarySigningStatus.GetHashCode();
            hashCode = hashCode * -1521134295 + DateSigned.GetHashCode();
            hashCode = hashCode * -1521134295 + Id.GetHashCode();
            hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(BankAccountNumber);
            return hashCode;
        }
    }
}
