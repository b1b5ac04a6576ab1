using MobileApp.Helpers;
using System.Collections.ObjectModel;
using System.Threading.Tasks;

namespace MobileApp.Dictionaries
{
    /// <summary>
    /// The server's lists the request pages choose from: the performers and the problem and
    /// work-done templates. Empty until LoadAll has read them.
    /// </summary>
    public class DictionariesRepo
    {
        private static readonly DictionariesRepo _instance = new DictionariesRepo();

        public static DictionariesRepo getInstance()
        {
            return _instance;
        }

        public ObservableCollection<string> Performers { get; private set; } = new ObservableCollection<string>();

        public ObservableCollection<Template> Templates { get; private set; } = new ObservableCollection<Template>();

        public async Task LoadAll()
        {
            Performers = await APIHelper.GetPerformers();
            Templates = await APIHelper.GetTemplates();
        }
    }
}
