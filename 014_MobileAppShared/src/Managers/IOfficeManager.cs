/*
 * Holds one office, its open status as an OpeningHourType, and accessibility strings for its
 * address and available services.
 */
using ZalriFen.Frontend.Shared.Modules.Contact.Enums;
using ZalriFen.Frontend.Shared.Modules.Contact.Models;

namespace MobileApp.Shared.Managers;

public interface IOfficeManager
    : IManager
{
    OfficeInfoModel Office { get; set; }
    string AccessibilityOfficeAddress { get; set; }
    string AccessibilityOfficeAvailableServices { get; set; }
    OpeningHourType OpenStatus { get; set; }
}
