/*
 * Request that selects one item by its AbonnementNr.
 */
using QuaroNo.Request;

namespace ZalriFen.Frontend.Shared.Modules.LoginPKI.Requests
{
    public class SelectAbonnementRequest : RequestBase
    {
        public string AbonnementNr { get; set; }
    }
}
