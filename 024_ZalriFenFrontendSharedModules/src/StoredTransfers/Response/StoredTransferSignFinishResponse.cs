/*
 * Finish response of stored-transfer signing, typed by StoredTransferSignFinishResultCode rather
 * than GeneralResultCode. It returns two daily limit models, the signing status of each transfer
 * in a string-keyed dictionary, a message and PIN info.
 */
using System.Collections.Generic;
using NewMobileServer.Shared.Modules.Settings.Models;
using QuaroNo.Response;
using ZalriFen.Frontend.Shared.Modules.StoredTransfers.Enums;
using ZalriFen.Frontend.Shared.Modules.Authentication.Models;

namespace ZalriFen.Frontend.Shared.Modules.StoredTransfers.Response
{
    public class StoredTransferSignFinishResponse : ResponseBase<StoredTransferSignFinishResultCode>
    {
        public DailyLimitModel DailyLimitMobilePro { get; set; }

        public DailyLimitModel DailyLimitOFP { get; set; }

        public Dictionary<string, StoredTransferSigningStatus> StoredTransferSigningStatusses { get; set; }

        public MessageModel Message { get; set; }

        public MobilePkiPinInfoModel PinInfo { get; set; }
    }
}
