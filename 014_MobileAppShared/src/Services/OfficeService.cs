/*
 * Serves office lookups from a list fetched once from the contact controller and held in _offices,
 * with the customer care centre kept alongside it. Every lookup goes through GetOffices, which
 * loads the list on first use and returns an empty list when loading fails, so a failed load is
 * retried on the next lookup. ClearOfficesInMemory clears both fields to force a reload.
 * GetMyOffices alone always asks the server.
 */
using MobileApp.Shared.Models.Common;
using MobileApp.Shared.Processors;
using DrameLix;
using DrameLix.Logging;
using NorroTor;
using QuaroNo.Response;
using ZalriFen.Frontend.Shared.Modules.Contact.Interfaces;
using ZalriFen.Frontend.Shared.Modules.Contact.Models;
using ZalriFen.Frontend.Shared.Modules.Contact.Requests;
using ZalriFen.Frontend.Shared.Modules.Contact.Responses;

namespace MobileApp.Shared.Services;

/// <summary>
/// The bank's offices: all of them (kept in memory once loaded), the user's own, and finding one by
/// name, city or postal code.
/// </summary>
public class OfficeService(IPlatform platform, ILogHandler logHandler, IInstallationProcessor installationProcessor, ISecurityApi securityApi,
    IContactController contactController) : BaseService(platform, logHandler, installationProcessor, securityApi), IOfficeService
{
    /// <summary>
    /// How many offices a postal code suggests.
    /// </summary>
    public const int SuggestionCount = 5;

    /// <summary>
    /// Null means not loaded yet; an empty list means loaded with no offices.
    /// </summary>
    private List<OfficeInfoModel> _offices;
    private OfficeInfoModel _customerCareCenter;

    public async Task LoadOfficesInMemory()
    {
        var response = await contactController.GetAllOffices(new GetAllOfficesRequest());
        // On failure both fields keep their previous values, so an earlier list survives a failed
        // reload.
        if (response?.ResultCode == GeneralResultCode.Success)
        {
            _offices = response.Offices ?? [];
            _customerCareCenter = response.CustomerCareCenter;
        }
    }

    public void ClearOfficesInMemory()
    {
        _offices = null;
        _customerCareCenter = null;
    }

    public async Task<OfficeInfoModel> GetOffice(string hashedId)
    {
        return (await GetOffices()).FirstOrDefault(office => office.HashedId == hashedId);
    }

    public async Task<OfficeInfoModel> GetRemoteOffice()
    {
        return (await GetOffices()).FirstOrDefault(office => office.IsRemoteOffice);
    }

    public async Task<OfficeInfoModel> GetCCC()
    {
        // Called only for its loading side effect; the care centre is read from its own field, not
        // from the list.
        await GetOffices();
        return _customerCareCenter;
    }

    public async Task<ControllerResult<GetOfficesUserAccountResponse>> GetMyOffices()
    {
        var response = await contactController.GetOfficesUserAccount(new GetOfficesUserAccountRequest());
        return CreateControllerResult(response, response?.Message, response?.ResultCode);
    }

    /// <summary>
    /// The offices (no remote ones) whose postal codes lie closest to the given one.
    /// </summary>
    public async Task<IEnumerable<OfficeInfoModel>> GetOfficeSuggestions(string zipCode)
    {
        // A postal code that is null, blank or not a whole number gives no suggestions.
        if (!int.TryParse(zipCode?.Trim(), out var wanted))
        {
            return [];
        }

        // Offices with a non-numeric postal code are skipped. Example: for 9000, codes 9000, 9050
        // and 8500 lie 0, 50 and 500 away and come in that order. Equal distances are ordered by
        // name, and at most SuggestionCount offices are kept.
        return (await GetOffices())
            .Where(office => !office.IsRemoteOffice && int.TryParse(office.ContactInfo?.ZipCode, out _))
            .OrderBy(office => Math.Abs(int.Parse(office.ContactInfo.ZipCode) - wanted))
            .ThenBy(office => office.Name)
            .Take(SuggestionCount)
            .ToList();
    }

    /// <summary>
    /// The offices whose name, city or postal code contains the filter (case-insensitive).
    /// </summary>
    public async Task<IEnumerable<OfficeInfoModel>> SearchOffices(string filter, bool includeRemote = true)
    {
        // A null or blank filter matches every office, so the result is then the whole list sorted
        // by name.
        var text = filter?.Trim() ?? string.Empty;

        return (await GetOffices())
            .Where(office => includeRemote || !office.IsRemoteOffice)
            .Where(office => text.Length == 0
                             || Contains(office.Name, text)
                             || Contains(office.ContactInfo?.City, text)
                             || Contains(office.ContactInfo?.ZipCode, text))
            .OrderBy(office => office.Name)
            .ToList();
    }

    private static bool Contains(string value, string text)
    {
        // A null field never matches, so an office without contact info can only be found by name.
        return value != null && value.Contains(text, StringComparison.OrdinalIgnoreCase);
    }

    private async Task<List<OfficeInfoModel>> GetOffices()
    {
        if (_offices == null)
        {
            await LoadOfficesInMemory();
        }

        return _offices ?? [];
    }
}
