/*
 * Names a state and links it to the product listings and history entries that refer to it.
 */
using System.Collections.Generic;

namespace MobileApp.BLL
{
    public class State
    {
        public long ID { get; set; }
        public string Name { get; set; }
        public List<ProductListing> ProductListings { get; set; }
        public List<StateHistory> StateHistory { get; set; }
        public State()
        {
        }

        /// <summary>
        /// Copies ID and Name; both lists stay null.
        /// </summary>
        public State(State other)
        {
            this.ID = other.ID;
            this.Name = other.Name;
        }
    }
}
