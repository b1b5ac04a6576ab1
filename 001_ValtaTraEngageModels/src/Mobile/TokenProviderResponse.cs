/*
 * Carries a token, its claims, an error message and an optional first-login flag.
 */
using System;

namespace ValtaTra.Engage.Models.Mobile
{
    public class TokenProviderResponse
    {
        public TokenClaims Claims { get; set; }

        public string Token { get; set; }

        public string ErrorMessage { get; set; }

        public bool? IsFirstLogin { get; set; }

        public class TokenClaims
        {
            public int PartyId { get; set; }
            
            public string CompanyCode { get; set; }
            
            public string DeviceId { get; set; }
            
            public DateTime Issued { get; set; }

            public override string ToString()
            {
                // Joins the claims with '|', and Issued uses the sortable "s" format, which has no
                // fractional seconds or time zone. PartyId 7, CompanyCode "AB" and DeviceId "d1"
                // give "7|AB|d1|" followed by the timestamp. A null CompanyCode or DeviceId
                // becomes an empty field.
                return String.Join("|", PartyId, CompanyCode, DeviceId, Issued.ToString("s"));
            }
        }
    }
}
