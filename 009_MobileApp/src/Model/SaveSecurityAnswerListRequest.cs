/*
 * Sends a list of SecurityAnswerRequest items with a language string; the list is null unless
 * assigned.
 */
using System.Collections.Generic;

namespace MobileApp.Model
{
    public class SaveSecurityAnswerListRequest
    {
        public List<SecurityAnswerRequest> ListSecurityAnswer { get; set; }
        public string Language { get; set; }
    }
}
