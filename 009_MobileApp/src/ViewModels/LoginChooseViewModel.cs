/*
 * Loads every saved login and user from the local database and attaches each user to its login
 * through the LoginToUser link table, giving each login a list of its users in Children. IsBusy
 * stops overlapping loads.
 */
using static MobileApp.Entity;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace MobileApp.ViewModels
{
    public class LoginChooseViewModel : BaseViewModel
    {
        public List<Logins> Logins { get; set; }
        public List<User> Users { get; set; }

        public LoginChooseViewModel()
        {
            Title = "Управление пользователями:";

            Logins = new List<Logins>();
        }

        public async Task LoadUser()
        {
            if (IsBusy)
                return;

            IsBusy = true;
            // This makes sure the Logins table exists before it is read.
            new DbClass().conn.CreateTable<Entity.Logins>();
            try
            {
                Logins = await new DbClass().connAsync
                    .Table<Entity.Logins>().ToListAsync();
                Users = await new DbClass().connAsync
                    .Table<Entity.User>().ToListAsync();

                List<LoginToUser> logToUsers = await new DbClass().connAsync
                    .Table<Entity.LoginToUser>().ToListAsync();

                // A link whose login or user is not found is skipped. A repeated link adds the
                // same user twice.
                foreach(var item in logToUsers)
                {
                    var log = Logins?.FirstOrDefault(x => x.Id == item.LoginId);
                    if (log != null)
                    {
                        if (log.Children == null)
                            log.Children = new List<User>();
                        var user = Users?.FirstOrDefault(x => x.Id == item.UserId);
                        if(user != null)
                            log.Children.Add(user);
                    }
                }

            }
            catch (Exception)
            {
            }
            finally
            {
                IsBusy = false;
            }
        }

    }
}
