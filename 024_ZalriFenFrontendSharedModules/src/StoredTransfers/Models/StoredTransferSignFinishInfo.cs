/*
 * Sign-finish info for stored transfers that extends SignFinishInfoBase with two daily limit
 * models and a string-keyed dictionary of signing statuses. StoredTransferSignFinishResponse
 * carries the same three members, but there the dictionary property is named
 * StoredTransferSigningStatusses.
 */
using System.Collections.Generic;
using NewMobileServer.Shared.Modules.Settings.Models;
using ZalriFen.Frontend.Shared.Communication.Response;
using ZalriFen.Frontend.Shared.Modules.StoredTransfers.Enums;

namespace ZalriFen.Frontend.Shared.Modules.StoredTransfers.Models
{
    public class StoredTransferSignFinishInfo : SignFinishInfoBase
    {
        public DailyLimitModel DailyLimitMobilePro { get; set; }

        public DailyLimitModel DailyLimitOFP { get; set; }

        public Dictionary<string, StoredTransferSigningStatus> StoredTransferSigningStatuses { get; set; }
    }
}
