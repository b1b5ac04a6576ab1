/*
 * Represents tables whose shape is known only at run time: named, numbered columns and numbered
 * rows of untyped items. No list here is initialized, so each one is null until assigned.
 */
using System.Collections.Generic;

namespace ValtaTra.Engage.Models
{
    public class DynamicDataSet : BaseModel
    {
        public List<DynamicTable> Tables { get; set; }
    }

    public class DynamicTable
    {
        public List<DynamicColumn> Columns { get; set; }
        public List<DynamicRow> Rows { get; set; }
        public string TableName { get; set; }
    }

    public class DynamicColumn
    {
        public string Name { get; set; }
        public string TypeDescription { get; set; }
        public int ColumnNumber { get; set; }
    }

    public class DynamicRow
    {
        public List<object> Items { get; set; }
        public int RowNumber { get; set; }
    }
}
