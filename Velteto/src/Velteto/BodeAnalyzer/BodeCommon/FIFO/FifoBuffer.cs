/*
 * Keeps at most the last capacity items in arrival order. A lock on the inner queue guards adding,
 * clearing, counting and enumerating, so calls from several threads do not interleave.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace Velteto.BodeAnalyzer.BodeCommon.FIFO
{
    /// <summary>
    /// A first-in first-out buffer of bounded size: adding to a full buffer drops the oldest item.
    /// </summary>
    public class FifoBuffer<T> : IEnumerable<T>
    {
        private readonly Queue<T> mItems;
        private readonly int mCapacity;

        public FifoBuffer(int capacity)
        {
            mCapacity = capacity;
            mItems = new Queue<T>(capacity);
        }

        public int Count
        {
            get { lock (mItems) return mItems.Count; }
        }

        public void Add(T item)
        {
            lock (mItems)
            {
                // The oldest item is dropped before the new one is added: with capacity 3, adding
                // a, b, c, d leaves b, c, d.
                if (mItems.Count >= mCapacity)
                    mItems.Dequeue();
                mItems.Enqueue(item);
            }
        }

        public void Clear()
        {
            lock (mItems) mItems.Clear();
        }

        public IEnumerator<T> GetEnumerator()
        {
            // Enumerates a copy taken under the lock, so adding during a foreach neither throws
            // nor shows up in that loop.
            lock (mItems) return new List<T>(mItems).GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
