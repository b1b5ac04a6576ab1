/*
 * Requests the communication preferences; it sends only base-class fields.
 */
using QuaroNo.Request;

namespace ZalriFen.Frontend.Shared.Modules.Settings.Requests.Communication
{
    public class GetCommunicationPreferencesRequest : RequestBase
    {
    }
}
