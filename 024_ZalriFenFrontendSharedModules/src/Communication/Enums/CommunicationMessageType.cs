/*
 * Message categories; Personal is zero and so the default.
 */
namespace ZalriFen.Frontend.Shared.Modules.Communication.Enums
{
    public enum CommunicationMessageType
    {
        Personal,
        Landing,
        Document,
        Statement
    }
}
