/*
 * Date dialog that opens on today's date and hands the picked date to the callback given to
 * NewInstance.
 */
using Android.OS;

namespace MobileApp.Android.Helpers
{
    /// <summary>The birthday's date dialog.</summary>
    public class DatePickerFragment : global::Android.App.DialogFragment
    {
        public static readonly string TAG = "X:" + typeof(DatePickerFragment).Name.ToUpper();
        /// <summary>
        /// Starts as a no-op until NewInstance replaces it.
        /// </summary>
        System.Action<System.DateTime> dateSelected = delegate { };

        public static DatePickerFragment NewInstance(System.Action<System.DateTime> onDateSelected) => new DatePickerFragment { dateSelected = onDateSelected };

        public override global::Android.App.Dialog OnCreateDialog(Bundle savedInstanceState)
        {
            var now = System.DateTime.Now;
            // Android's DatePickerDialog counts months from 0, so March (3) is passed as 2.
            return new global::Android.App.DatePickerDialog(Activity, (s, e) => dateSelected(e.Date), now.Year, now.Month - 1, now.Day);
        }
    }
}
