/*
 * Holds no data, and unlike the requests around it, it does not derive from RequestBase.
 */
using System.ComponentModel.DataAnnotations;
using QuaroNo.Request;

namespace ZalriFen.Frontend.Shared.Modules.Session.Requests
{
    public class GetInfoInstallationFileRequest
    {
    }
}
