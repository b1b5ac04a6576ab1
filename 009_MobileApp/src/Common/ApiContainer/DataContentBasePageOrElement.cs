/*
 * Pairs a page and an element as one result; PageOrElementFound is true when either of them is
 * set.
 */
namespace MobileApp.Common.ApiContainer
{
    public class DataContentBasePageOrElement
    {
        public DataContentPage Page { get; set; }
        public DataContentPageElement Element { get; set; }
        public bool PageOrElementFound
        {
            get
            {
                return Page != null || Element != null;
            }
        }
    }
}
