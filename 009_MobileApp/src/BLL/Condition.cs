/*
 * Names an item condition and links it to the products that have it.
 */
using System.Collections.Generic;

namespace MobileApp.BLL
{
    public class Condition
    {
        public long ID { get; set; }
        public string Name { get; set; }
        public List<Product> Products { get; set; }
        public Condition()
        {
        }

        /// <summary>
        /// Copies ID and Name; Products is left null on the copy.
        /// </summary>
        public Condition(Condition other)
        {
            this.ID = other.ID;
            this.Name = other.Name;
        }
    }
}
