/*
 * Six payment file list groups, valued 0 to 5 in declaration order.
 */
namespace MobileApp.Shared.Models.Payment
{
    public enum PaymentFileListType
    {
        FullyToSign,
        PartlyToSign,
        ToExecute,
        InProgress,
        WaitingForSignature,
        Error
    }
}
