/*
 * Identity details returned by the user-info lookup: names, gender, birth data, language, email
 * and phone with verification flags, address, national number, nationality and a base64 picture.
 */
using System;

namespace ZalriFen.Frontend.Shared.Modules.OnBoarding.Models
{
    public class ItsMeUserInfoModel
    {
        public string FamilyName { get; set; }
        public string GivenName { get; set; }
        public string Name { get; set; }
        public string Gender { get; set; }
        /// <summary>
        /// This is a non-nullable DateTime, so a missing birth date reads as DateTime.MinValue
        /// rather than null.
        /// </summary>
        public DateTime BirthDate { get; set; }
        public string Language { get; set; }
        public string Email { get; set; }
        public bool IsEmailVerified { get; set; }
        public string PhoneNumber { get; set; }
        public bool IsPhoneNumberVerified { get; set; }
        public ItsMeUserInfoAddressModel Address { get; set; }
        public string NationalNumber { get; set; }
        public string Nationality { get; set; }
        public string CityOfBirth { get; set; }
        public string PictureBase64 { get; set; }
    }
}
