// Stand-in for UniRx.ReactiveProperty<T> (UniRx): a value that pushes its changes; subscribers get the current value first.
using System;
using System.Collections.Generic;
using System.Reactive.Disposables;

namespace UniRx
{
    [Serializable]
    public class ReactiveProperty<T> : IOptimizedObservable<T>, IDisposable
    {
        T value;
        [NonSerialized] Subject<T> subject;
        [NonSerialized] bool disposed;

        public ReactiveProperty() : this(default(T)) { }

        public ReactiveProperty(T initialValue) { value = initialValue; }

        public T Value
        {
            get => value;
            set
            {
                if (EqualityComparer<T>.Default.Equals(this.value, value)) return;
                this.value = value;
                if (!disposed) subject?.OnNext(value);
            }
        }

        public IDisposable Subscribe(IObserver<T> observer)
        {
            if (observer == null) throw new ArgumentNullException(nameof(observer));
            if (disposed)
            {
                observer.OnCompleted();
                return Disposable.Empty;
            }
            observer.OnNext(value);
            return (subject ?? (subject = new Subject<T>())).Subscribe(observer);
        }

        public void Dispose()
        {
            if (disposed) return;
            disposed = true;
            var s = subject;
            subject = null;
            s?.OnCompleted();
        }

        public override string ToString() => value == null ? "(null)" : value.ToString();
    }
}
