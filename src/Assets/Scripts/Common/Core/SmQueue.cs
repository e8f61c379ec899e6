/*
 * List-backed collection with two independent ways to read. Pop removes and returns the last
 * element, while GetNext walks forward from index without removing anything, and both record the
 * returned item in currentEl. Pop does not move index, so after pops GetNext can run out early:
 * with [a, b, c], GetNext gives a, Pop gives c, GetNext gives b, then default.
 */
using System.Collections.Generic;
using System.Linq;

namespace Assets.Scripts.Common.Core
{
    public class SmQueue<T>
    {
        public List<T> source { get; private set; }
        public T currentEl { get; private set; } = default;
        public int Count => source.Count;
        private int _index ;
   
        public int index
        {
            get { return _index; }
            set { _index = value; }
        }

        public SmQueue()
        {
            _index = 0;
            source = new List<T>();
        }

        public SmQueue(IEnumerable<T> collection)
        {
            if (collection == null)
            {
                source = new List<T>();
            }
            else
            {
                // The collection is copied into a new list, so later changes to it do not reach
                // this queue.
                source = collection.ToList();
            }
            _index = 0;
        }

        /// <summary>
        /// Returns default when empty. The last slot is removed by position, so earlier duplicates
        /// stay where they are.
        /// </summary>
        public T Pop()
        {
            if (source.Count == 0) { return default(T); }

            T item = source.Last();
            source.RemoveAt(source.Count - 1);
            currentEl = item;
            return item;
        }


        public T GetIndex(int index)
        {
            // An out-of-range index throws from List rather than returning default.
            return source[index];
        }

        public void SetElementAt(T element, int index)
        {
            source[index] = element;
        }

        public T GetNext()
        {
            if (_index >= source.Count) { return default(T); }

            T item = source[_index];
            currentEl = item;
            _index++;
            return item;
        }

        public void Add(T item)
        {
            source.Add(item);
        }

        public bool Remove(T item)
        {
            // Removes only the first element equal to item and reports whether one was found.
            return source.Remove(item);
        }
    }
}
