/*
 * Pairs one DisplayListCellContainer with lists of background colour strings and picture integers
 * for display states.
 */
using WelvaVan.DataObjects.Business.Containers;
using System.Collections.Generic;

namespace MobileApp.Specific.Ui.ObvaDex.Cell
{
    public class DisplayListCellContainerForList
    {
        public DisplayListCellContainer Container { get; set; }

        public IList<string> StatesBgColor { get; set; }
        public IList<int> StatesPictures { get; set; }
    }
}
