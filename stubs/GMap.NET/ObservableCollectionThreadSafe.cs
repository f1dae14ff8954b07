// Stand-in for GMap.NET: the overlay, marker and route lists, which worker threads change while the
// map draws them.
using System.Collections.ObjectModel;
using System.Linq;

namespace GMap.NET.ObjectModel
{
    public class ObservableCollectionThreadSafe<T> : ObservableCollection<T>
    {
        readonly object sync = new object();

        /// <summary>
        /// A copy of the items that later changes do not touch.
        /// </summary>
        internal T[] Snapshot()
        {
            lock (sync)
            {
                return Items.ToArray();
            }
        }

        protected override void InsertItem(int index, T item)
        {
            lock (sync)
            {
                base.InsertItem(index, item);
            }
        }

        protected override void RemoveItem(int index)
        {
            lock (sync)
            {
                base.RemoveItem(index);
            }
        }

        protected override void SetItem(int index, T item)
        {
            lock (sync)
            {
                base.SetItem(index, item);
            }
        }

        protected override void ClearItems()
        {
            lock (sync)
            {
                base.ClearItems();
            }
        }
    }
}
