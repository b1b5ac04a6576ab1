/*
 * Lists the signed-in customer's schedules as SwitchAccountModel items and runs the tapped item's
 * CommandAction on a background task.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using MobileApp.Shared.Common.Helpers;
using MobileApp.Shared.Controllers;
using MobileApp.Shared.Models;
using MobileApp.Shared.Services;
using Xamarin.Forms;

namespace MobileApp.Shared.ViewModels
{
    public class SwitchAccountViewModel : BaseViewModel
    {
        #region Declartions

        public ICommand ListViewItemSelected { get; set; }

        public ObservableCollection<SwitchAccountModel> ListViewIS
        {
            get => _listViewIS;
            set { _listViewIS = value; }
        }

        public ObservableCollection<SwitchAccountModel> _listViewIS = new ObservableCollection<SwitchAccountModel>();

        #endregion

        #region View Model Initializer
        public SwitchAccountViewModel()
        {
            InitCommands();
            SetupData();
        }
        #endregion

        private void InitCommands()
        {
            try
            {
                // The command parameter is the tapped item, cast with as. Any other type becomes
                // null, and the call then faults inside Task.Run without reaching the caller.
                ListViewItemSelected = new Command((object sender) =>
                {
                    var model = sender as SwitchAccountModel;
                    Task.Run(() => model.CommandAction());
                });
            }
            catch (Exception) { throw; }
        }

        private void SetupData()
        {
            var custRef = UserContext.Current.CustomerReference;
            // Built once at construction from UserContext and ordered by descending Id, e.g. ids
            // 3, 7, 5 list as 7, 5, 3. Each item gets the same customer reference.
            UserContext.Current.CustomerDetails.Schedules.OrderByDescending(x => x.Id).ToList().ForEach(x => _listViewIS.Add(new SwitchAccountModel(custRef, x)));
            OnPropertyChanged(nameof(ListViewIS));
        }
    }
}
