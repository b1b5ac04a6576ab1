/*
 * Plain model for SEPA transfer fields that the QR read responses carry, plus a ParseSuccess flag.
 * Apart from the CharacterSet enum and the decimal amount, every field is a string, and no code
 * here checks or fills them.
 */
using System;
using ZalriFen.Frontend.Shared.Modules.Qr.Enums;

namespace ZalriFen.Frontend.Shared.Modules.Qr.Models
{
    public class QrTransferSepaModel
    {
        /// <summary>
        /// A bool defaults to false, so a new instance reports an unsuccessful parse until this is
        /// set.
        /// </summary>
        public bool ParseSuccess { get; set; }
        public string ServiceTag { get; set; }
        public string Version { get; set; }
        public CharacterSet CharacterSet { get; set; }
        public string Identification { get; set; }
        public string Bic { get; set; }
        public string Name { get; set; }
        public string BankAccountNumber { get; set; }
        public decimal Amount { get; set; }
        public string Target { get; set; }
        public string StatementOgm { get; set; }
        public string Statement { get; set; }
        public string Info { get; set; }
    }
}
