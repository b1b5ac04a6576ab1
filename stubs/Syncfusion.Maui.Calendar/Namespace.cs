// Stands in for the Syncfusion.Maui.Calendar package: the app imports its namespace and calls nothing of it; the calendar
// control is here without members, so the namespace exists.
namespace Syncfusion.Maui.Calendar
{
    public class SfCalendar : Microsoft.Maui.Controls.View
    {
    }
}
