// Stand-in for UniRx.CompositeDisposable (UniRx): a bag of subscriptions disposed together.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UniRx
{
    public sealed class CompositeDisposable : ICollection<IDisposable>, IDisposable
    {
        /// <summary>
        /// The list is not guarded, so all calls must come from one thread. UniRx's
        /// CompositeDisposable instead takes a lock around each change.
        /// </summary>
        readonly List<IDisposable> items = new List<IDisposable>();

        public int Count => items.Count;
        public bool IsReadOnly => false;
        public bool IsDisposed { get; private set; }

        public void Add(IDisposable item)
        {
            if (item == null) throw new ArgumentNullException(nameof(item));
            if (IsDisposed) item.Dispose();
            else items.Add(item);
        }

        public bool Remove(IDisposable item)
        {
            if (item == null || !items.Remove(item)) return false;
            item.Dispose();
            return true;
        }

        public void Clear()
        {
            var list = items.ToArray();
            items.Clear();
            foreach (var d in list) d.Dispose();
        }

        public void Dispose()
        {
            if (IsDisposed) return;
            IsDisposed = true;
            Clear();
        }

        public bool Contains(IDisposable item) => items.Contains(item);
        public void CopyTo(IDisposable[] array, int arrayIndex) => items.CopyTo(array, arrayIndex);
        public IEnumerator<IDisposable> GetEnumerator() => items.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
