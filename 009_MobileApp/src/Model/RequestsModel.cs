using System.Collections.ObjectModel;

namespace MobileApp.Model
{
    /// <summary>
    /// Wraps a list of requests in a single object.
    /// </summary>
    public class RequestsModel
    {
        public ObservableCollection<Request> RequestsList { get; set; }
    }
}
