/*
 * PIN attempt counters, returned in PKI sign start and sign finish responses.
 */
namespace ZalriFen.Frontend.Shared.Modules.Authentication.Models
{
    public class MobilePkiPinInfoModel
    {
        public int MaxPinAttempts { get; set; }

        public int RemainingPinAttempts { get; set; }
    }
}
