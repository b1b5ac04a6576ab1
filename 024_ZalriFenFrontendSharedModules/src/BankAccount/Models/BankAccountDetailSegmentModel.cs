/*
 * Groups a list of label/value items under a title, with a flag for whether the title is shown;
 * Items starts null.
 */
using System.Collections.Generic;

namespace ZalriFen.Frontend.Shared.Modules.BankAccount.Models
{
    public class BankAccountDetailSegmentModel
    {
        public string Title { get; set; }

        public bool ShowTitle { get; set; }

        public List<BankAccountDetailItemModel> Items { get; set; }
    }
}
