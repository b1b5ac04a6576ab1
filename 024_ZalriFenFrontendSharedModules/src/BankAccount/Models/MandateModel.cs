/*
 * Describes one mandate on an account: the person's first and last name, the mandate description
 * and code, the creation date, and whether the person is a natural person.
 */
using System;
using QuaroNo.Models;

namespace ZalriFen.Frontend.Shared.Modules.BankAccount.Models
{
    public class MandateModel : ModelBase
    {
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string MandateDescription { get; set; }
        public string MandateCode { get; set; }
        public DateTime DateMandateCreated { get; set; }
        public bool IsNaturalPerson { get; set; }
    }
}
