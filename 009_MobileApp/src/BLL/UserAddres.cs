/*
 * Stores a user's address as a formatted string plus Political, Town and Place parts, decimal
 * coordinates, dates and an active flag.
 */
using System;

namespace MobileApp.BLL
{
    public class UserAddres
    {
        public long ID { get; set; }
        public long UserID { get; set; }
        public string FormattedAddress { get; set; }
        public string Political { get; set; }
        public string Town { get; set; }
        public string Place { get; set; }
        /// <summary>
        /// Lat and Lng are decimals, so coordinates keep their exact digits instead of binary
        /// floating-point rounding.
        /// </summary>
        public decimal Lat { get; set; }
        public decimal Lng { get; set; }
        public DateTime DateAdded { get; set; }
        public DateTime UpdateDate { get; set; }
        public bool IsActive { get; set; }
        public UserAddres()
        {
        }

        /// <summary>
        /// Copies all eleven properties from other.
        /// </summary>
        public UserAddres(UserAddres other)
        {
            this.ID = other.ID;
            this.UserID = other.UserID;
            this.FormattedAddress = other.FormattedAddress;
            this.Political = other.Political;
            this.Town = other.Town;
            this.Place = other.Place;
            this.Lat = other.Lat;
            this.Lng = other.Lng;
            this.DateAdded = other.DateAdded;
            this.UpdateDate = other.UpdateDate;
            this.IsActive = other.IsActive;
        }
    }
}
