/*
 * Returns the communication preference questions; Questions is a public field rather than a
 * property, and it starts null.
 */
using System.Collections.Generic;
using QuaroNo.Response;
using ZalriFen.Frontend.Shared.Modules.Settings.Models;

namespace ZalriFen.Frontend.Shared.Modules.Settings.Responses.Communication
{
    public class GetCommunicationPreferencesResponse : ResponseWithMessageBase<GeneralResultCode>
    {
        public List<QuestionModel> Questions;
    }
}
