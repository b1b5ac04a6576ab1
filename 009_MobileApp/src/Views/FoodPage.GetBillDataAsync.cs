/*
 * Looks up the current user's balance for a given bill type and returns it with a colour: one for
 * negative balances, another for zero or positive.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using static MobileApp.Entity;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
namespace MobileApp.Views
{
    public partial class FoodPage : ContentPage
    {
        public async Task<(double bill, Color color)> GetBillDataAsync(string billtype)
        {
            var bills = await AppSetting.Get.dbClassAsync.Table<Bill>().Where(x => x.UserId == AppSetting.Get.currentUser.Id).ToListAsync();
            // With no matching bill type or a null balance, the result is 0, which takes the
            // non-negative colour.
            var bill = bills.Find(x => x.BillType == billtype)?.Balance ?? 0;
            Color backgorund_color;
            // Only strictly negative balances count as negative; zero does not.
            if (bill < 0)
            {
                backgorund_color = Color.FromHex("#A52A2A");
            }
            else
            {
                backgorund_color = Color.FromHex("#006400");
            }
            return (bill, backgorund_color);
        }
    }
}
