/*
 * One signature entry: when it was placed and the signer's name.
 */
using System;

namespace ZalriFen.Frontend.Shared.Modules.PaymentFiles.Models
{
    public class PaymentFileSignatureModel
    {
        public DateTime DateSignature { get; set; }
        public string Name { get; set; }
    }
}
