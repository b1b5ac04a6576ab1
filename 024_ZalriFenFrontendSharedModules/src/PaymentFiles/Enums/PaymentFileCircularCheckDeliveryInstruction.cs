/*
 * Lists circular check delivery instructions. Each value carries two CopyTo attributes, naming
 * PaymentFileCircularCheckDeliveryInstruction and PaymentFileInfoCircularCheckDeliveryInstruction.
 */
using QuaroNo.Copier;

namespace ZalriFen.Frontend.Shared.Modules.PaymentFiles.Enums
{
    public enum PaymentFileCircularCheckDeliveryInstruction
    {
        /// <summary>
        /// NotApplicable is 0, the default of an unset value.
        /// </summary>
        [CopyTo("PaymentFileCircularCheckDeliveryInstruction"), CopyTo("PaymentFileInfoCircularCheckDeliveryInstruction")]
        NotApplicable,

        [CopyTo("PaymentFileCircularCheckDeliveryInstruction"), CopyTo("PaymentFileInfoCircularCheckDeliveryInstruction")]
        SendToCreditor,

        [CopyTo("PaymentFileCircularCheckDeliveryInstruction"), CopyTo("PaymentFileInfoCircularCheckDeliveryInstruction")]
        CollectByDebtor
    }
}
