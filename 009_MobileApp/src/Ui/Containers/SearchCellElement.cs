/*
 * A plain holder that pairs a numeric Id with its display Text.
 */
namespace MobileApp.Ui.Containers
{
    public class SearchCellElement
    {
        public int      Id { get; set; }
        public string   Text { get; set; }
    }
}
