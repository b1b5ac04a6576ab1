/*
 * One stored token entry: a numeric client id and name, a device description, a token key, and UTC
 * issue and expiry times.
 */
using System;

namespace CYVETO.Api.PublicInterface.Models
{
    public class TokenStoreInfoRecord
    {
        public int ClientId { get; set; }

        public string ClientName { get; set; }

        public string DeviceDescription { get; set; }

        public string AccessTokenKey { get; set; }

        public DateTime IssuedUtc { get; set; }

        public DateTime ExpiresUtc { get; set; }
    }
}
