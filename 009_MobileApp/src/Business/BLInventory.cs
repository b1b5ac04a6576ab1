/*
 * Business-layer pass-through that hands the user name, app name and parent user id to the data
 * layer and returns its inventory notification response unchanged.
 */
using MobileApp.DAL;
using MobileApp.Model;
namespace MobileApp.Business
{
    public class BLInventory
    {
        /// <summary>
        /// Each BLInventory creates and keeps its own data-layer instance when it is constructed.
        /// </summary>
        private DLInventory objDLInventory = new DLInventory();
        public InventoryNotificationResponse InventoryStockNotification(string LoggedInUserName, string AppName, int ParentUserId)
        {
            InventoryNotificationResponse objLocInventoryNotificationResponse = new InventoryNotificationResponse();
            return objDLInventory.InventoryStockNotification(LoggedInUserName, AppName, ParentUserId);
        }
    }
}
