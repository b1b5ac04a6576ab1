/*
 * Deletes stored transfers named in the HashedIds list; the single HashedId property is marked
 * Obsolete.
 */
using System;
using System.Collections.Generic;
using QuaroNo.Request;

namespace ZalriFen.Frontend.Shared.Modules.StoredTransfers.Request
{
    public class DeleteStoredTransferRequest : RequestBase
    {
        [Obsolete]
        public string HashedId { get; set; }

        public List<string> HashedIds { get; set; }
    }
}
