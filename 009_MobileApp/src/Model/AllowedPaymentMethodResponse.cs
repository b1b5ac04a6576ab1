/*
 * Reports which payment methods are enabled, one bool per method, plus an optional invoice id.
 * Every flag reads false when unset.
 */
namespace MobileApp.Model
{
    public class AllowedPaymentMethodResponse
    {
        public int? InvoiceId { get; set; }

        public bool IsACH { get; set; }

        public bool IsCardTransaction { get; set; }

        public bool IsApplePay { get; set; }

        public bool IsGooglePay { get; set; }

        public bool IsSamsungPay { get; set; }

        public bool IsWalletPay { get; set; }

        public bool IsGiftCardPay { get; set; }
    }
}
