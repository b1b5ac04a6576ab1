/*
 * Builds a two-column Syncfusion picker for choosing an hour and a minute. The constructor creates
 * the collections, adds the column headers (upper case on Android, title case elsewhere), fills
 * the columns through PopulateTimeCollection and then binds Time as the item source. Time holds
 * the Hour and Minute collections themselves as its two items, one per picker column.
 */
using Syncfusion.SfPicker.XForms;
using System.Collections.ObjectModel;
using Xamarin.Forms;

namespace MobileApp.Shared.Popups.DateTimePicker
{
    class CustomTimePicker : SfPicker
    {
        #region Fields

        public ObservableCollection<object> Minute;

        public ObservableCollection<object> Hour;

        #endregion

        #region Constructors

        public CustomTimePicker()
        {
            this.Time = new ObservableCollection<object>();
            this.Hour = new ObservableCollection<object>();
            this.Minute = new ObservableCollection<object>();
            this.Headers = new ObservableCollection<string>();
            if (Device.RuntimePlatform == "Android")
            {
                this.Headers.Add("HORA");
                this.Headers.Add("MINUTO");
            }
            else
            {
                this.Headers.Add("Hora");
                this.Headers.Add("Minuto");
            }

            this.ShowColumnHeader = true;
            HeaderText = "Seleccionar hora";
            this.PopulateTimeCollection();
            this.ItemsSource = this.Time;
            this.ColumnHeaderText = this.Headers;
        }

        #endregion

        #region Properties

        public ObservableCollection<object> Time { get; set; }

        public ObservableCollection<string> Headers { get; set; }

        #endregion

        #region Methods

        void PopulateTimeCollection()
        {
            // Hours 0 to 23 are zero-padded to two characters, so 7 becomes "07" while 15 stays
            // "15".
            for (var i = 0; i <= 23; i++)
            {
                if (i < 10)
                {
                    this.Hour.Add("0" + i.ToString());
                }
                else
                {
                    this.Hour.Add(i.ToString());
                }
            }

            // The minute column offers only half-hour values, added as four entries.
            this.Minute.Add("00");
            this.Minute.Add("30");
            this.Minute.Add("00");
            this.Minute.Add("30");
            // Adding Hour before Minute makes hours the first column, which lines up with the
            // first header.
            this.Time.Add(this.Hour);
            this.Time.Add(this.Minute);
        }


        #endregion
    }
}
