using MobileApp.Codes;
using MobileApp.Infoobmen;
using MobileApp.Models;
using SQLite;

namespace MobileApp
{
    public partial class Entity
    {
        [Preserve(AllMembers = true)]
        public partial class Push : APISync, IUpdateTableResponse
        {
        }
    }
}
