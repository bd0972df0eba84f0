/*
 * A first-in first-out queue built on ConcurrentQueue that drops its oldest items once it holds
 * more than a set limit, and remembers the last item added.
 */
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Linq;

namespace MD2400SA.Data
{
    public class FixedSizedQueue<T>
    {
        private ConcurrentQueue<T> mQueue = new ConcurrentQueue<T>();
        private int mLimit;

        public int Count
        {
            get
            {
                return mQueue.Count;
            }
        }

        public T Last { get; private set; }
        public bool ForceQueue { get; set; }

        public FixedSizedQueue(int limit)
        {
            mLimit = limit;
            this.Last = default(T);
            this.ForceQueue = false;
        }

        public void Clear()
        {
            while (mQueue.TryDequeue(out _)) { } // ConcurrentQueue has no Clear() on net48.
        }

        /// <summary>
        /// After adding, the oldest items are dequeued until Count is back at the limit, so with a
        /// limit of 3 the fourth Enqueue drops the first item. Last keeps the newest item even when
        /// a limit of 0 removes it at once, and Clear does not reset Last.
        /// </summary>
        public void Enqueue(T obj)
        {
            this.Last = obj;
            mQueue.Enqueue(obj);
            while (mQueue.Count > mLimit && mQueue.TryDequeue(out T outObj)) ;
        }

        public List<T> List()
        {
            return mQueue.ToList();
        }
    }
}
