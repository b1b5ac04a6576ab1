/*
 * One signature on a stored transfer: the signer name, the signature time and the origin.
 * StoredTransferModel keeps a list of these.
 */
using System;
using ZalriFen.Frontend.Shared.Modules.StoredTransfers.Enums;

namespace ZalriFen.Frontend.Shared.Modules.StoredTransfers.Models
{
    public class StoredTransferSignatureModel
    {
        public string Name { get; set; }

        public DateTime DateSignature { get; set; }

        public StoredTransferOrigin Origin { get; set; }
    }
}
