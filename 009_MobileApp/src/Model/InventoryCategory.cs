/*
 * Holds one inventory category: an integer Id, a Category name and an inventory flag. The Category
 * setter stores null as string.Empty over a field that starts empty, so the name is never null.
 * Every int passes through the Id setter unchanged.
 */
namespace MobileApp.Model
{
    public class InventoryCategory 
    {
        #region Properties

        public int Id
        {
            get { return _Id; }

            set 
            {
                // Storing 0 for 0 and the value otherwise means every int, including negatives, is
                // kept as given.
                if (value == 0)
                {
                    _Id = 0;
                    return;
                }

                _Id = value;
            }
        }

        public string Category
        {
            get { return _Category; }

            set
            {
                // Null maps to string.Empty; other text is stored unchanged.
                if (value == null)
                {
                    _Category = string.Empty;
                    return;
                }

                _Category = value;
            }
        }

        public bool IsInventoryItem { get; set; }

        #endregion

        #region Local Variables

        private int _Id;

        private string _Category = string.Empty;

        #endregion
    }
}
