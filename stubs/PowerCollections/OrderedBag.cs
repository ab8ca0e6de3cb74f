// Stand-in for Wintellect.PowerCollections.OrderedBag<T>: a sorted collection that keeps
// duplicates, with the members the chart optimizers call (Add, Remove, Clear, Count, [index]).
using System.Collections.Generic;

namespace Wintellect.PowerCollections
{
    public class OrderedBag<T>
    {
        private readonly List<T> items = new List<T>();
        private readonly IComparer<T> comparer = Comparer<T>.Default;

        public int Count { get { return items.Count; } }

        /// <summary>The item at the given rank in sorted order (0 = smallest).</summary>
        public T this[int index] { get { return items[index]; } }

        /// <summary>Inserts the item after any equal items, keeping the order.</summary>
        public void Add(T item)
        {
            int lo = 0, hi = items.Count;
            while (lo < hi)
            {
                int mid = (lo + hi) / 2;
                if (comparer.Compare(items[mid], item) <= 0) lo = mid + 1; else hi = mid;
            }
            items.Insert(lo, item);
        }

        /// <summary>Removes one copy of the item; false when the bag holds none.</summary>
        public bool Remove(T item)
        {
            int lo = 0, hi = items.Count;
            while (lo < hi)
            {
                int mid = (lo + hi) / 2;
                if (comparer.Compare(items[mid], item) < 0) lo = mid + 1; else hi = mid;
            }
            if (lo < items.Count && comparer.Compare(items[lo], item) == 0)
            {
                items.RemoveAt(lo);
                return true;
            }
            return false;
        }

        public void Clear() { items.Clear(); }
    }
}
