/*
 * Generic holders for grouped list data: Grouping pairs a key with its items, and
 * ObjTwoField/ObjThreeField carry two or three typed public fields.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace MobileApp.Models
{
    public class Grouping<K, T> : ObservableCollection<T>
    {
        public K Name { get; private set; }
        public ObservableCollection<T> MyItem { get; set; }
        public Grouping(K name, IEnumerable<T> items)
        {
            Name = name;
            MyItem = new ObservableCollection<T>();
            // Each item goes into both MyItem and the base Items list. Later changes to one of
            // these collections do not show up in the other.
            foreach (T item in items)
            {
                MyItem.Add(item);
                this.Items.Add(item);
            }
        }
    }

    public class ObjTwoField<K, T>
    {
        public ObjTwoField(K f1, T f2) { field1 = f1; field2 = f2; }
        public K field1;
        public T field2;
    }

    public class ObjThreeField<K, T, X> : ObjTwoField<K, T>
    {
        public ObjThreeField(K f1, T f2, X f3) : base(f1, f2)
        {
            field3 = f3;
        }
        public X field3;
    }

}
