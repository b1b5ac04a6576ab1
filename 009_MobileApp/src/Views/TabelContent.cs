/*
 * Plain data holder that pairs an item's id and title with a period and its marks, stored both as
 * text and as a number.
 */
namespace MobileApp.Views
{
    public class TabelContent
    {
        public int Id { get; set; }
        public string Title { get; set; }

        public int PeriodIndex { get; set; }
        public string PeriodName { get; set; }

        public string Marks { get; set; }
        public double MarkResult { get; set; }
    }
}
