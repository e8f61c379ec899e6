// Stand-in for UniRx.Subject<T> and UniRx.IOptimizedObservable<T> (UniRx): a synchronous hot stream.
using System;
using System.Collections.Generic;
using System.Reactive.Disposables;

namespace UniRx
{
    // Implemented by UniRx's own streams; UniRx's Subscribe(Action...) overloads bind to it ahead of System.Reactive's.
    public interface IOptimizedObservable<T> : IObservable<T> { }

    public sealed class Subject<T> : IObserver<T>, IOptimizedObservable<T>, IDisposable
    {
        /// <summary>
        /// The observer list is not synchronized. UniRx's Subject takes a lock when subscribing and
        /// when stopping.
        /// </summary>
        List<IObserver<T>> observers = new List<IObserver<T>>();
        bool stopped, disposed;
        Exception error;

        public bool HasObservers => !stopped && !disposed && observers.Count > 0;

        public void OnNext(T value)
        {
            ThrowIfDisposed();
            if (stopped) return;
            foreach (var o in observers.ToArray()) o.OnNext(value);
        }

        public void OnError(Exception error)
        {
            if (error == null) throw new ArgumentNullException(nameof(error));
            ThrowIfDisposed();
            if (stopped) return;
            stopped = true;
            this.error = error;
            var list = observers.ToArray();
            observers.Clear();
            foreach (var o in list) o.OnError(error);
        }

        public void OnCompleted()
        {
            ThrowIfDisposed();
            if (stopped) return;
            stopped = true;
            var list = observers.ToArray();
            observers.Clear();
            foreach (var o in list) o.OnCompleted();
        }

        public IDisposable Subscribe(IObserver<T> observer)
        {
            if (observer == null) throw new ArgumentNullException(nameof(observer));
            ThrowIfDisposed();
            if (stopped)
            {
                if (error != null) observer.OnError(error);
                else observer.OnCompleted();
                return Disposable.Empty;
            }
            observers.Add(observer);
            return Disposable.Create(() => observers?.Remove(observer));
        }

        public void Dispose()
        {
            disposed = true;
            observers = null;
        }

        void ThrowIfDisposed()
        {
            if (disposed) throw new ObjectDisposedException(nameof(Subject<T>));
        }
    }
}
