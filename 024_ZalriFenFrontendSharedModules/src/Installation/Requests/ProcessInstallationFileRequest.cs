/*
 * Empty class that, unlike the other requests, does not derive from RequestBase.
 */
using QuaroNo.Request;

namespace ZalriFen.Frontend.Shared.Modules.Installation.Requests
{
    public class ProcessInstallationFileRequest
    {
    }
}
