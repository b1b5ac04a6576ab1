/*
 * Holds a customer update reply with lower-case members, a bool status and an int statusCode,
 * unlike the string triple in the other responses.
 */
namespace MobileApp.Model
{
    public class UpdateCustomerTapResponse
    {
        public bool status { get; set; }
        public int statusCode { get; set; }
        public string message { get; set; }
        public UpdateCustomerData data { get; set; }
    }

    public class UpdateCustomerData
    {
        public AccountId account_id { get; set; }
        public PhoneNumberUS phone_numberUS { get; set; }
        public CustomerId id { get; set; }
    }

    /// <summary>
    /// AccountId, PhoneNumberUS and CustomerId share one message-and-rule shape but are distinct
    /// types, so one cannot be assigned to another.
    /// </summary>
    public class AccountId
    {
        public string message { get; set; }
        public string rule { get; set; }
    }

    public class PhoneNumberUS
    {
        public string message { get; set; }
        public string rule { get; set; }
    }

    public class CustomerId
    {
        public string message { get; set; }
        public string rule { get; set; }
    }
}
