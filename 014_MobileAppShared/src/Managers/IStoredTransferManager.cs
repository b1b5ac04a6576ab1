using MobileApp.Shared.Models.Accounts.Details.Timeline;
using MobileApp.Shared.Models.Common;
using MobileApp.Shared.Models.Transfer.StoredTransfer;
using System.Collections.Generic;
using System.Threading.Tasks;
using ZalriFen.Frontend.Shared.Modules.StoredTransfers.Enums;
using ZalriFen.Frontend.Shared.Modules.StoredTransfers.Models;
using ZalriFen.Frontend.Shared.Modules.StoredTransfers.Response;

namespace MobileApp.Shared.Managers
{
    /// <summary>
    /// Defines the contract for the stored transfer manager.
    /// This interface provides a standardized way to manage the stored transfers on different pages.
    /// </summary>
    public interface IStoredTransferManager : IManager
    {
        #region Properties

        /// <summary>
        /// Gets or sets whether the stored transfer manager has been initialized.
        /// This is used to determine whether the stored transfer data should be refreshed.
        /// </summary>
        public bool Initialized { get; set; }

        /// <summary>
        /// Gets or sets the stored transfers that are to be signed.
        /// </summary>
        public IEnumerable<StoredTransferModel> TransfersToSign { get; set; }

        /// <summary>
        /// Gets or sets the stored transfers that are waiting for signature.
        /// </summary>
        public IEnumerable<StoredTransferModel> TransfersWaitingForSignature { get; set; }

        /// <summary>
        /// Gets or sets the stored transfers to execute.
        /// </summary>
        public IEnumerable<StoredTransferModel> TransfersToExecute { get; set; }

        /// <summary>
        /// Gets or sets the processed transfers.
        /// </summary>
        public IEnumerable<StoredTransferModel> ProcessedTransfers { get; set; }

        /// <summary>
        /// Gets or sets the number of transfers with action.
        /// </summary>
        public int TransfersActionsCount { get; set; }

        /// <summary>
        /// Gets or sets the number of transfers to sign.
        /// </summary>
        public int TransfersToSignCount { get; set; }

        /// <summary>
        /// Gets or sets the number of transfers waiting for signature.
        /// </summary>
        public int TransfersWaitingForSignatureCount { get; set; }

        /// <summary>
        /// Gets or sets the number of transfers ready to execute.
        /// </summary>
        public int TransfersToExecuteCount { get; set; }

        /// <summary>
        /// Gets or sets the description of transfers to sign.
        /// </summary>
        public string TransfersToSignDescription { get; set; }

        /// <summary>
        /// Gets or sets the description of transfers waiting for signature.
        /// </summary>
        public string TransfersWaitingForSignatureDescription { get; set; }

        /// <summary>
        /// Gets or sets the description of transfers ready to execute.
        /// </summary>
        public string TransfersToExecuteDescription { get; set; }

        /// <summary>
        /// Gets or sets the action description of a transfer.
        /// </summary>
        public string TransfersActionDescription { get; set; }

        /// <summary>
        /// Gets or sets the transaction associated with transfers, used in the transaction details page.
        /// </summary>
        public Transaction SelectedTransaction { get; set; }

        /// <summary>
        /// Gets or sets accessibility description for transfers to sign.
        /// </summary>
        public string AccessibilityTransfersToSignDescription { get; set; }

        /// <summary>
        /// Gets or sets accessibility description for transfers waiting for signature.
        /// </summary>
        public string AccessibilityTransfersWaitingForSignatureDescription { get; set; }

        /// <summary>
        /// Gets or sets accessibility description for transfers ready to execute.
        /// </summary>
        public string AccessibilityTransfersToExecuteDescription { get; set; }

        /// <summary>
        /// Gets or sets the action description of a transfer.
        /// </summary>
        public string AccessibilityTransfersDescription { get; set; }

        /// <summary>
        /// Gets or sets help text associated with transfers.
        /// </summary>
        public string AccessibilityTransfersHelpText { get; set; }

        #endregion

        #region Methods

        /// <summary>
        /// Initializes the stored transfer manager by retrieving stored transfers.
        /// </summary>
        public Task Init();

        /// <summary>
        /// Deletes the specified transfer or transfers.
        /// </summary>
        public Task<ControllerResult<DeleteStoredTransferResponse>> DeleteTransfers(IEnumerable<string> hashedIds);

        /// <summary>
        /// Maps stored transfers to a selected item.
        /// </summary>
        public List<StoredTransferSelectableListItem> MapStoredTransfers(IEnumerable<StoredTransferModel> storedTransfers, bool isDefaultSelected = false, IEnumerable<string> selectedHashedIds = null);
        #endregion
    }
}
