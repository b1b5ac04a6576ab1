/*
 * Holds a party's registration and sign-up details; the registered flag is kept as a string.
 */
using System;



namespace ValtaTra.Engage.Models
{
    public class RegistrationStatus : BaseModel
    {
		
        public long? SeqPartyId { get; set; }
        public string PartyCode { get; set; }
        public string OssSignUpMobileNo { get; set; }
        public string EmailAddress { get; set; }
        public string IsOssRegisterd { get; set; }
        public string OssSignUpEmail { get; set; }
        public DateTime? OssSignUpDate { get; set; }
        /// <summary>
        /// Hides the CompanyCode inherited from BaseModel, so code holding the object as BaseModel
        /// reads and writes the other property.
        /// </summary>
        public string CompanyCode { get; set; }
    }
}
