/*
 * A single profile flag; unlike FeatureFlagsModel, it derives from nothing.
 */
namespace ZalriFen.Frontend.Shared.Modules.LoginPKI.Models
{
    public class ProfileModel
    {
        public bool CanEditIsVerificationOfPayeeOptOut { get; set; }
    }
}
