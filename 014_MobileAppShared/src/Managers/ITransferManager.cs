using MobileApp.Shared.Models.Common;
using MobileApp.Shared.Models.Transfer.Steps;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using ZalriFen.Frontend.Shared.Modules.StoredTransfers.Enums;
using ZalriFen.Frontend.Shared.Modules.Transfers.Response;

namespace MobileApp.Shared.Managers
{
    /// <summary>
    /// Defines the contract for the transfer manager.
    /// This interface provides a standardized way to manage the transfer state across multiple pages and components.
    /// </summary>
    public interface ITransferManager : IBaseTransferManager, IStatementManager, IManager
    {
        #region Properties

        /// <summary>
        /// Gets or sets the execution date.
        /// Null denotes execution immediately/ASAP.
        /// </summary>
        public DateTime? ExecutionDate { get; set; }

        /// <summary>
        /// Gets or sets the minimal date of the execution date.
        /// </summary>
        public DateTime ExecutionDateMin { get; set; }

        /// <summary>
        /// Gets or sets the maximal date of the execution date.
        /// </summary>
        public DateTime ExecutionDateMax { get; set; }

        /// <summary>
        /// Gets or sets whether the transfer should be saved "for later", i.e., not immediately signed.
        /// </summary>
        public bool SaveTransferForLater { get; set; }

        /// <summary>
        /// Gets an indication of whether a new transfer can be entered - this only needs to happen when the current transfer is in its first or last steps.
        /// </summary>
        public bool CanStartNewTransfer { get; set; }

        /// <summary>
        /// Gets or sets an indication of whether the transfer has been done (and whether it was successful or not).
        /// </summary>
        public bool IsTransferFinished { get; set; }

        /// <summary>
        /// Gets or sets the signing status of different transfers.
        /// </summary>
        public Dictionary<string, StoredTransferSigningStatus> StoredTransferSigningStatuses { get; set; }

        #endregion

        #region Methods

        /// <summary>
        /// Validates whether the transfer can proceed, checking amount, filled account, communication (statement), etc.
        /// </summary>
        public bool Validate();

        /// <summary>
        /// Sends a message to the server to check whether it is ok to continue with the transfer (test signing).
        /// </summary>
        public Task<IControllerResult> CheckTransfer();

        /// <summary>
        /// Sends a request to the server to delete a transfer that is stored.
        /// </summary>
        public Task DeleteEditingTransfer(string editingTransferHashedId);

        /// <summary>
        /// Starts the signing process, either with PKI or SCA, while delegating the rest of the process to the respective manager.
        /// </summary>
        public Task InitiateSigning();

        /// <summary>
        /// Sends a request to the server to store (sepa) transfers.
        /// </summary>
        public Task<ControllerResult<StoreTransferSepaResponse>> StoreTransferSepa();

        /// <summary>
        /// Retrieves the next transfer to sign or execute.
        /// </summary>
        public Task<GetStoredTransferResult> GetStoredTransfer();
        #endregion
    }
}
