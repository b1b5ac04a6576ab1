/*
 * Pairs a recovery date with a free-text type.
 */
using System;

namespace CYVETO.Api.PublicInterface.Models
{
    public class RecoveryDetail
    {
        public DateTime Date { get; set; }
        public string Type { get; set; }
    }
}
