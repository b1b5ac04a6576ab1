/*
 * Holds a named priced option with a key and due date.
 */
namespace MobileApp.BLL
{
    public class Rates
    {
        public decimal Price { get; set; }
        public string Key { get; set; }
        public string DueDate { get; set; }
        public string Name { get; set; }
        /// <summary>
        /// The custom format keeps "R " as literal text and pads to two decimals, so Price 12.5
        /// gives "R 12.50" in a culture using a dot.
        /// </summary>
        public string State => $"Due Date: {DueDate} - {Price:R 0.00}";

        public override string ToString()
        {
            return $"{Name} - {Price} - {DueDate}";
        }
    }
}
