/*
 * Declares lookups of office information: the set can be loaded into or cleared from memory,
 * offices fetched by hashed id, suggested by zip code or searched by filter text.
 */
using MobileApp.Shared.Models.Common;
using ZalriFen.Frontend.Shared.Modules.Contact.Models;
using ZalriFen.Frontend.Shared.Modules.Contact.Responses;

namespace MobileApp.Shared.Services;

public interface IOfficeService
{
    Task LoadOfficesInMemory();
    void ClearOfficesInMemory();
    Task<OfficeInfoModel> GetOffice(string hashedId);
    Task<OfficeInfoModel> GetRemoteOffice();
    Task<OfficeInfoModel> GetCCC();
    Task<ControllerResult<GetOfficesUserAccountResponse>> GetMyOffices();
    Task<IEnumerable<OfficeInfoModel>> GetOfficeSuggestions(string zipCode);
    /// <summary>
    /// includeRemote defaults to true, so callers that omit it get remote offices in the results
    /// too.
    /// </summary>
    Task<IEnumerable<OfficeInfoModel>> SearchOffices(string filter, bool includeRemote = true);
}
