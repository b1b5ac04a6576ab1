/*
 * Holds layout settings for a three-column list row: an integer and a LayoutOptions for each
 * column, plus one shared TextAlignment.
 */
using Xamarin.Forms;
namespace MobileApp.Models
{
    class _ListViewModel
    {
        public int ColumnOne { get; set; }
        public int ColumnTwo { get; set; }
        public int ColumnThree { get; set; }
        public LayoutOptions ColumnOneDirection { get; set; }
        public LayoutOptions ColumnTwoDirection { get; set; }
        public LayoutOptions ColumnThreeDirection { get; set; }
        public TextAlignment XTextAlignment { get; set; }
    }
}
