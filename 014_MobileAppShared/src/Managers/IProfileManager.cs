/*
 * Holds about, profile, customer and daily limit data, each with an Init task. InitProfile and
 * InitCustomerInfo take an optional force flag that defaults to false, and SetMarginHack takes an
 * optional hackit flag that also defaults to false.
 */
using ZalriFen.Frontend.Shared.Modules.Settings.Models;
using ZalriFen.Frontend.Shared.Modules.Settings.Responses.About;
using ZalriFen.Frontend.Shared.Modules.Settings.Responses.Profile;

namespace MobileApp.Shared.Managers;

public interface IProfileManager
    : IManager
{
    GetAboutInfoResponse AboutInfo { get; set; }
    GetProfileResponse Profile { get; set; }
    CustomerInfoModel CustomerInfo { get; set; }
    GetDailyLimitsResponse DailyLimits { get; set; }
    Thickness MarginHack { get; set; }

    Task InitAboutInfo();
    Task InitProfile(bool force = false);
    Task InitCustomerInfo(bool force = false);
    Task InitDailyLimits();
    void SetMarginHack(bool hackit = false);
}
