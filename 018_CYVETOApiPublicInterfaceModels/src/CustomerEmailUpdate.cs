/*
 * Tracks a change of an account's email from an old to a new address under a Guid id, with a
 * Pending flag that may be unset.
 */
using System;

namespace CYVETO.Api.PublicInterface.Models
{
    public class CustomerEmailUpdate
    {
        public Guid Id { get; set; }
        public string AccountId { get; set; }
        public string OldEmail { get; set; }
        public string NewEmail { get; set; }
        public bool? Pending { get; set; }
    }
}
