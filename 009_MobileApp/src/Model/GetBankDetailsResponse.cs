/*
 * Lists bank records under a Status, StatusCode and Message envelope. Unlike the guarded replies,
 * these text fields keep null as given.
 */
using System.Collections.Generic;

namespace MobileApp.Model
{
    public class GetBankDetailsResponse
    {
        public string Message { get; set; }

        public string StatusCode { get; set; }

        public string Status { get; set; }

        public List<GetBankDetails> bankDetails { get; set; }

        /// <summary>
        /// Nested type, named GetBankDetailsResponse.GetBankDetails from outside; ID is a long and
        /// defaults to 0.
        /// </summary>
        public class GetBankDetails
        {
            public long ID { get; set; }

            public string BankName { get; set; }

            public string RoutingNumber { get; set; }

            public bool IsCoopAndFedCu { get; set; }
        }
    }
}
