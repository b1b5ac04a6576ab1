/*
 * Removes the mobile installation; it sends only base-class fields.
 */
using QuaroNo.Request;

namespace ZalriFen.Frontend.Shared.Modules.Settings.Requests.Installation
{
    public class RemoveMobileInstallationRequest : RequestBase
    {
    }
}
