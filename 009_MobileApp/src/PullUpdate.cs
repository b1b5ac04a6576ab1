/*
 * For each user, asks the server for Skud records that come after the highest Skud Id already
 * stored locally for that user. The users and all local Skud rows are loaded once, before the
 * loop, through AppSetting.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MobileApp;

namespace MobileApp
{
    class PullUpdate
    {
        public static async void UpdateSkud()
        {
            List<Entity.User> users = await Entity.User.GetAllUser();
            List<Entity.Skud> skuds = await AppSetting.Get.dbClassAsync.Table<Entity.Skud>().ToListAsync();

            foreach (Entity.User user in users)
            {
                // Update Skud
                {
                    AppSetting appSetting = AppSetting.Get;
                    Entity.Skud skud = new Entity.Skud();
                    // lastId is the largest local Skud Id belonging to this user. For example, if
                    // the user's rows have Ids 3, 9 and 7, the descending order puts 9 first and
                    // the value sent is "9". With no rows for the user the value is null, and
                    // GetValueOrDefault turns it into "0".
                    Dictionary<string, string> param = new Dictionary<string, string>() { { "userId", user.Id.ToString() }, { "token", user.Login.Token }, { "lastId", (skuds?.OrderByDescending(x => x.Id).FirstOrDefault(x => x.UserId == user.Id)?.Id).GetValueOrDefault().ToString() } };
                    Infoobmen.UpdateTableResponse updateTableResponse = await appSetting.UpdateTable(skud, param, user.Id, false, false);
                    if (updateTableResponse.needUpdate)
                    {
                        Entity.Skud last = null;
                        // Keeps the returned item with the highest Id. Because the comparison is
                        // strict, the earlier item wins when two Ids are equal.
                        foreach (Entity.APISync item in updateTableResponse.result)
                        {
                            Entity.Skud _ = item as Entity.Skud;
                            if (last == null)
                                last = _;
                            else if (last.Id < _.Id)
                                last = _;
                        }
                    }
                }
            }
        }
    }
}
