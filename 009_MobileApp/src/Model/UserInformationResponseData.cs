/*
 * Reports whether the user has a phone number and an email address on record.
 */
using MobileApp.Repository.MobileApp;

namespace MobileApp.Model
{
    public class UserInformationResponseData
    {
        public bool IsPhoneAdded { get; set; }
        public bool IsEmailAdded { get; set; }

    }
}
