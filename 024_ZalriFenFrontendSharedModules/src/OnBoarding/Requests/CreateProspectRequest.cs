/*
 * Creates a prospect from a reference id, an email, a phone number, a country of birth, an office
 * hashed id and the answers to the communication-preference questions.
 */
using QuaroNo.Request;
using ZalriFen.Frontend.Shared.Modules.Settings.Models;
using System.Collections.Generic;

namespace ZalriFen.Frontend.Shared.Modules.OnBoarding.Requests
{
    public class CreateProspectRequest : RequestBase
    {
        public string ItsmeReferenceId { get; set; }

        public string Email { get; set; }

        public string Gsm { get; set; }

        public string CountryOfBirth { get; set; }

        public string SelvezoOfficeHashedId { get; set; }

        public List<AnswerModel> CommunicationPreferencesAnswers { get; set; }
    }
}
