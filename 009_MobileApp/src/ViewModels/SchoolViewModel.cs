/*
 * Fetches school details for the current user's institute from a web API and stores them in
 * school_list. Init starts LoadContingentContent on the thread pool. It takes the token from the
 * linked login and the institute id from the user's department, then requests school.view.get and
 * deserializes the result into School objects. SchoolLoad is set to true whether the load succeeds
 * or not.
 */
using static MobileApp.Entity;
using MobileApp.Infoobmen;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using System.Threading.Tasks;
using MobileApp.Views;

namespace MobileApp.ViewModels
{
    class SchoolViewModel : BaseViewModel
    {
        private bool schoolLoad;

        /// <summary>
        /// The base address is read from the environment on each access, with a fixed fallback.
        /// </summary>
        private static string url => Environment.GetEnvironmentVariable("SCHOOL_PORTAL_API_URL") ?? "https://api.school-portal.example/api/";

        public bool SchoolLoad
        {
            get => schoolLoad;
            set => SetProperty(ref schoolLoad, value);
        }
        public void Init()
        {
            // Init returns without waiting, so callers must watch SchoolLoad to know when loading
            // is over.
            Task.Run(() =>
            {
                LoadContingentContent();
            });
        }

        public List<School> school_list = new List<School>();

        private async void LoadContingentContent()
        {
            try
            {
                User user = AppSetting.Get.currentUser;
                List<Logins> Logins = await AppSetting.Get.dbClassAsync.Table<Entity.Logins>().ToListAsync();
                List<Department> Departments = await AppSetting.Get.dbClassAsync.Table<Department>().ToListAsync();
                List<LoginToUser> LoginToUser = await AppSetting.Get.dbClassAsync.Table<Entity.LoginToUser>().ToListAsync();

                // Token comes from the login linked to the current user; with no link or no
                // department the lookup throws and the catch below leaves school_list empty and
                // still sets SchoolLoad to true.
                string token = Logins.FirstOrDefault(l => l.Id ==
                                    LoginToUser.FirstOrDefault(x => x.UserId == user.Id).LoginId).Token;
                string InstituteId = Departments.FirstOrDefault(x => x.UserId == user.Id).InstituteId.ToString();

                // Token and institute id are appended unencoded as query parameters.
                BasicResponse returnResult = await DataSender.GetApiData(url + "school.view.get/?token=" + token + "&instituteId=" + InstituteId);

                // On a null reply or an error flag, school_list keeps its previous contents.
                if (returnResult != null && !returnResult.Action.isHasError)
                {
                    try
                    {
                        school_list = JsonConvert.DeserializeObject<List<School>>(returnResult.Action.Result);
                    }
                    catch { }

                }

                SchoolLoad = true;
            }
            catch (Exception)
            {
                SchoolLoad = true;
            }
        }
    }

    /// <summary>
    /// Contact and naming details of a school, filled from the API's JSON.
    /// </summary>
    public class Info
    {
        public string FullTitle { get; set; }
        public string RooTitle { get; set; }
        public string Director { get; set; }
        public string Email { get; set; }
        public string Phones { get; set; }
        public string Address { get; set; }
        public string Schedule { get; set; }
    }

    /// <summary>
    /// One department entry in a school's list, with its id and title.
    /// </summary>
    public class DepList
    {
        public int Id { get; set; }
        public string Title { get; set; }
    }

    /// <summary>
    /// Top-level shape of each item in the API result, combining the info block with the department
    /// list.
    /// </summary>
    public class School
    {
        public Info info { get; set; }
        public List<DepList> depList { get; set; }
    }

}
