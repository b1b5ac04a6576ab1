/*
 * New-customer details for a move-in: a required name, optional plan and bank details, and the
 * meter reading type that move-out also uses. These classes rely only on attribute validation.
 */
using System.ComponentModel.DataAnnotations;
using CYVETO.Api.PublicInterface.CustomDataAnnotations;

namespace CYVETO.Api.PublicInterface.Models.HomeMove
{
    public class ActionMoveRequestMoveInNewCustomer
    {
        [Required]
        public ActionMoveRequestCustomerName CustomerName { get; set; }

        public ActionMoveRequestPlanDetails PlanDetails { get; set; }

        public ActionMoveRequestBankDetails BankDetails { get; set; }
    }

    public class ActionMoveRequestCustomerName
    {
        /// <summary>
        /// Must match one of the seven listed titles exactly and case-sensitively, so 'Dr' passes
        /// while 'dr' or 'Mr.' fails. RegularExpressionAttribute lets null or an empty string pass.
        /// </summary>
        [RegularExpression("^(Mrs|Mr|Ms|Miss|Sir|Lady|Dr)$")]
        public string Title { get; set; }

        [Required]
        public string Forename { get; set; }

        [Required]
        public string Surname { get; set; }

        [RegularExpression("^(Mrs|Mr|Ms|Miss|Sir|Lady|Dr)|NULL$")]
        public string Title2 { get; set; }

        /// <summary>
        /// The second forename and surname have no checks.
        /// </summary>
        public string Forename2 { get; set; }

        public string Surname2 { get; set; }
    }

    public class ActionMoveRequestPlanDetails
    {
        [Required]
        public string PlanName { get; set; }

        /// <summary>
        /// PreferredDate and PreferredDay are nullable, and this class sets no range on them.
        /// </summary>
        public int? PreferredDate { get; set; }

        public int? PreferredDay { get; set; }
    }

    public class ActionMoveRequestBankDetails
    {
        [Required]
        public string AccountHolderName { get; set; }

        /// <summary>
        /// The custom attributes enforce the sort code and account number formats, because this
        /// class has no Validate method.
        /// </summary>
        [SortCode]
        public string SortCode { get; set; }

        [AccountNumber]
        public string AccountNumber { get; set; }
    }

    public class ActionMoveRequestMeterReading
    {
        [MeterReference]
        public string Reference { get; set; }

        [MeterReading]
        public string Reading { get; set; }
    }
}
