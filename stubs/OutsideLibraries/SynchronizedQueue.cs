// Stand-in for the outside library SynchronizedQueue: a Queue<T> guarded by a lock.
using System;
using System.Collections.Generic;
using System.Threading;

namespace SynchronizedQueue
{
    public class SynchronizedQueue<T>
    {
        private readonly Queue<T> queue = new Queue<T>();
        private readonly bool waitWhenEmpty;

        // waitWhenEmpty: Dequeue on an empty queue waits for an item rather than throwing.
        public SynchronizedQueue(bool waitWhenEmpty)
        {
            this.waitWhenEmpty = waitWhenEmpty;
        }

        public int Count
        {
            get { lock (queue) { return queue.Count; } }
        }

        public void Enqueue(T item)
        {
            lock (queue)
            {
                queue.Enqueue(item);
                Monitor.PulseAll(queue);
            }
        }

        public T Dequeue()
        {
            lock (queue)
            {
                while (waitWhenEmpty && queue.Count == 0)
                {
                    Monitor.Wait(queue);
                }
                return queue.Dequeue();
            }
        }

        public void Clear()
        {
            lock (queue) { queue.Clear(); }
        }
    }
}
