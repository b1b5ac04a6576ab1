/*
 * Builds the page from its XAML at runtime, then keeps the element named TasksForToday in a field.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MobileApp.TaskViews
{
    public partial class TasksForTodayPage : ContentPage
    {
        private ContentPage TasksForToday;

        private void __InitComponentRuntime()
        {
            this.LoadFromXaml(typeof(TasksForTodayPage));
            // Must follow LoadFromXaml, because the named element exists only after loading.
            TasksForToday = this.FindByName<ContentPage>("TasksForToday");
        }
    }
}
