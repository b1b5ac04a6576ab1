/*
 * Lists the API table kinds and declares an async method that turns an APISync and a string into
 * an UpdateTableResponse.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using static MobileApp.Entity;
using MobileApp.Infoobmen;

namespace MobileApp
{
    public enum APITableType
    {
        Department,
        User,
        Dictionary,
        Push,
        Teacher
    }
    interface IUpdateTableResponse
    {
        Task<UpdateTableResponse> InserOrUpdateJSON(APISync obj, string str, bool first = false);
    }
}
