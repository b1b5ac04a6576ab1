/*
 * Document signing states, running from Unsigned (zero, and so the default) through signed and
 * processed states to ending or exempt ones.
 */
namespace ZalriFen.Frontend.Shared.Modules.Documents.Enums
{
    public enum SignDocumentRequestStatus
    {
        Unsigned,
        PartlySigned,
        FullySigned,
        Processed,
        ErrorDuringProcessing,
        Canceled,
        Expired,
        Incomplete,
        NoSignNecessary
    }
}
