/*
 * Request for recording a sale against a register. Every field except RegisterId and TenderType is
 * nullable, so omitted values stay null rather than zero.
 */
namespace MobileApp.Model
{
    public class AddSaleInRegisterRequest
    {
        public int? UserId { get; set; }
        public int? Parent_UserId { get; set; }
        public bool? IsSubUser { get; set; }
        public bool? IsOwner { get; set; }
        public int? RoleId { get; set; }
        public double? PaidAmount { get; set; }
        public int RegisterId { get; set; }
        public string TenderType { get; set; }
    }
}
