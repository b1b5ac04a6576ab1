using QuaroNo.Response;
using ZalriFen.Frontend.Shared.Modules.Authentication.Models;
using ZalriFen.Frontend.Shared.Modules.Transactions.Enum;

namespace ZalriFen.Frontend.Shared.Modules.Transactions.Response
{
    /// <summary>
    /// Result of the finish step for deleting an in-progress transaction.
    /// </summary>
    public class DeleteTransactionInProgressSignFinishResponse : ResponseBase<DeleteTransactionInProgressSignFinishResultCode>
    {
        /// <summary>
        /// Used to display information about the pin code on the screen.
        /// </summary>
        public MobilePkiPinInfoModel PinInfo { get; set; }

        /// <summary>
        /// Message to show the user about the deletion.
        /// </summary>
        public MessageModel Message { get; set; }
    }
}
