/*
 * Sends answers to the communication preference questions as a list of AnswerModel entries.
 */
using ZalriFen.Frontend.Shared.Modules.Settings.Models;
using System.Collections.Generic;
using QuaroNo.Request;

namespace ZalriFen.Frontend.Shared.Modules.Settings.Requests.Communication
{
    public class UpdateCommunicationPreferencesRequest : RequestBase
    {
        public List<AnswerModel> Answers { get; set; }
    }
}
