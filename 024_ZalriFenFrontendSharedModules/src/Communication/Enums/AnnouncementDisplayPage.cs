/*
 * Pages where an announcement can appear; LoginPage is zero and so the default.
 */
namespace ZalriFen.Frontend.Shared.Modules.Communication.Enums
{
    public enum AnnouncementDisplayPage
    {
        LoginPage,
        LandingPage,
        ServicesPage,
        PaymentsPage,
        CommunicationPage,
        ProfilePage
    }
}
