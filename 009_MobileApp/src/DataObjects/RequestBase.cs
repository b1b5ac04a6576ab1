using Xamarin.Forms;
using MobileApp.Logic;
using MobileApp.Logic.Platform.Hook;
using MobileApp.Services;
using Newtonsoft.Json;
using MobileApp.Logic.Localization;
using MobileApp.Logic.Localization.Mapping;

namespace MobileApp.DataObjects
{
    /// <summary>
    /// Common base for request envelopes sent to the content server. It adds no members, so
    /// subclasses define the whole payload.
    /// </summary>
    public class RequestBase
    {
    }
}
