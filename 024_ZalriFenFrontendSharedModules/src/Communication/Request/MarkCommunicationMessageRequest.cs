/*
 * Carries the hashed id of one communication message and the CommunicationMessageStatus to set on
 * it.
 */
using QuaroNo.Request;
using ZalriFen.Frontend.Shared.Modules.Communication.Enums;

namespace ZalriFen.Frontend.Shared.Modules.Communication.Request
{
    public class MarkCommunicationMessageRequest : RequestBase
    {
        public string HashedId { get; set; }         
        public CommunicationMessageStatus Status { get; set; }
    }
}
