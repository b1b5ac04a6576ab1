/*
 * Loads the department contingent for the current user from the school API in the background and
 * exposes it as a list of name records. The token and department id come from local tables, the
 * request goes through DataSender.GetApiData, and the JSON result becomes Contingent objects.
 * ContLoad turns true once loading ends, whether or not a list was received.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using MobileApp.Infoobmen;
using System.Threading.Tasks;
using static MobileApp.Entity;
using System.Linq;

namespace MobileApp.ViewModels
{
    class ContingentViewModel : BaseViewModel
    {
        /// <summary>
        /// The base address comes from the SCHOOL_API_URL environment variable when it is set, else
        /// from a built-in default, and is read again on each use.
        /// </summary>
        private static string url => Environment.GetEnvironmentVariable("SCHOOL_API_URL") ?? "https://api.school-diary.example/api/";
        private bool contingentLoad;
        public bool ContLoad
        {
            get { return contingentLoad; }
            set
            {
                // SetProperty raises change notification, so a bound view can react when loading
                // ends.
                SetProperty(ref contingentLoad, value);
            }
        }

        public void Init()
        {
            // Runs on a pool thread; since LoadContingentContent is async void, Task.Run completes
            // at its first await, not when loading ends.
            Task.Run(() =>
            {
                LoadContingentContent();
            });
        }

        async void LoadContingentContent()
        {
            User user = AppSetting.Get.currentUser;

            List<Logins> logins = await AppSetting.Get.dbClassAsync.Table<Logins>().ToListAsync();
            List<Department> departments = await AppSetting.Get.dbClassAsync.Table<Department>().ToListAsync();
            List<LoginToUser> loginToUser = await AppSetting.Get.dbClassAsync.Table<LoginToUser>().ToListAsync();

            // The token comes from the login linked to the user; a missing link, login or
            // department ends loading with the list left as it is.
            LoginToUser link = loginToUser.FirstOrDefault(x => x.UserId == user.Id);
            Logins login = link == null ? null : logins.FirstOrDefault(l => l.Id == link.LoginId);
            Department department = departments.FirstOrDefault(x => x.UserId == user.Id);
            if (login == null || department == null)
            {
                ContLoad = true;
                return;
            }
            string token = login.Token;
            string departmentId = department.Id.ToString();

            // token and departmentId go into the query string as they are.
            BasicResponse Result = await DataSender.GetApiData($"{url}department.contingent.get/?token={token}&departmentId={departmentId}");
            
            if (Result != null && !Result.Action.isHasError)
            {
                try
                {
                    // On a parse failure the exception is dropped and contingent_list keeps its
                    // previous contents.
                    contingent_list = JsonConvert.DeserializeObject<List<Contingent>>(Result.Action.Result);
                }
                catch
                {
                }
            }
            ContLoad = true;
            return;
        }



        /// <summary>
        /// Starts empty, so readers see an empty list until a load succeeds.
        /// </summary>
        public List<Contingent> contingent_list = new List<Contingent>();

        public ContingentViewModel()
        {

        }
    }

    /// <summary>
    /// One person of the contingent; property names match the JSON fields, and isstudent is kept as
    /// text.
    /// </summary>
    public class Contingent
    {
        public string firstname { get; set; }
        public string surname { get; set; }
        public string middlename { get; set; }
        public string isstudent { get; set; }
    }

}
