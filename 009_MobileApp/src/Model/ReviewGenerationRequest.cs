/*
 * Plain values for a review generation request; the strings may be null and the flag defaults to
 * false.
 */
namespace MobileApp.Model
{
    public class ReviewGenerationRequest
    {
        public string PhoneNumber { get; set; }
        public string LoggedInUserName { get; set; }
        public int ParentUserId { get; set; }
        public bool IsOptinRewardProgram { get; set; }
    }
}
