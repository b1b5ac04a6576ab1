/*
 * Holds a token reply as three strings, each null until it is assigned.
 */
using System.Web;

namespace MobileApp.Model
{
    public class APITokenResponse
    {
        public string Resp { get; set; }
        public string TokenStatus { get; set; }
        public string Token { get; set; }
    }
}
