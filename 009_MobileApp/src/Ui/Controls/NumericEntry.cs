/*
 * An Entry subtype that adds no behaviour of its own.
 */
using Xamarin.Forms;

namespace MobileApp.Ui.Controls {

    public class NumericEntry : Entry {

        public NumericEntry() {
        }
    }
}
