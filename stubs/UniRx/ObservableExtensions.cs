// Stand-in for UniRx's ObservableExtensions, DisposableExtensions and ObserveExtensions (UniRx): Subscribe, AddTo, polling.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace UniRx
{
    // System.Reactive's System.ObservableExtensions already has Subscribe(delegates) for any IObservable<T>; these
    // overloads serve files that import UniRx without System, and are chosen over System's where both apply:
    // UniRx's own streams (IOptimizedObservable) and the Unit/long streams (non-generic beats generic).
    // Unit has no (onNext, onError) form so that `Subscribe(x => { }, delegate { })` means onCompleted.
    public static class ObservableExtensions
    {
        public static IDisposable Subscribe<T>(this IOptimizedObservable<T> source) =>
            source.Subscribe(Observers.Create<T>(null, null, null));

        public static IDisposable Subscribe<T>(this IOptimizedObservable<T> source, Action<T> onNext) =>
            source.Subscribe(Observers.Create(onNext, null, null));

        public static IDisposable Subscribe<T>(this IOptimizedObservable<T> source, Action<T> onNext, Action<Exception> onError) =>
            source.Subscribe(Observers.Create(onNext, onError, null));

        public static IDisposable Subscribe<T>(this IOptimizedObservable<T> source, Action<T> onNext, Action onCompleted) =>
            source.Subscribe(Observers.Create(onNext, null, onCompleted));

        public static IDisposable Subscribe<T>(this IOptimizedObservable<T> source, Action<T> onNext, Action<Exception> onError, Action onCompleted) =>
            source.Subscribe(Observers.Create(onNext, onError, onCompleted));

        public static IDisposable Subscribe(this IObservable<Unit> source) =>
            source.Subscribe(Observers.Create<Unit>(null, null, null));

        public static IDisposable Subscribe(this IObservable<Unit> source, Action<Unit> onNext) =>
            source.Subscribe(Observers.Create(onNext, null, null));

        public static IDisposable Subscribe(this IObservable<Unit> source, Action<Unit> onNext, Action onCompleted) =>
            source.Subscribe(Observers.Create(onNext, null, onCompleted));

        public static IDisposable Subscribe(this IObservable<Unit> source, Action<Unit> onNext, Action<Exception> onError, Action onCompleted) =>
            source.Subscribe(Observers.Create(onNext, onError, onCompleted));

        public static IDisposable Subscribe(this IObservable<long> source) =>
            source.Subscribe(Observers.Create<long>(null, null, null));

        public static IDisposable Subscribe(this IObservable<long> source, Action<long> onNext) =>
            source.Subscribe(Observers.Create(onNext, null, null));

        public static IDisposable Subscribe(this IObservable<long> source, Action<long> onNext, Action<Exception> onError) =>
            source.Subscribe(Observers.Create(onNext, onError, null));

        public static IDisposable Subscribe(this IObservable<long> source, Action<long> onNext, Action onCompleted) =>
            source.Subscribe(Observers.Create(onNext, null, onCompleted));

        public static IDisposable Subscribe(this IObservable<long> source, Action<long> onNext, Action<Exception> onError, Action onCompleted) =>
            source.Subscribe(Observers.Create(onNext, onError, onCompleted));
    }

    public static class DisposableExtensions
    {
        public static T AddTo<T>(this T disposable, ICollection<IDisposable> container) where T : IDisposable
        {
            container.Add(disposable);
            return disposable;
        }

        // Disposed when the component's GameObject is destroyed (at once if it already is).
        public static T AddTo<T>(this T disposable, Component component) where T : IDisposable
        {
            FrameLoop.DisposeWith(component == null ? null : component.gameObject, disposable);
            return disposable;
        }
    }

    public static class ObserveExtensions
    {
        // Emits the current value at once, then each change seen at a frame's update; completes when a Unity source is destroyed.
        public static IObservable<TProperty> ObserveEveryValueChanged<TSource, TProperty>(this TSource source,
            Func<TSource, TProperty> propertySelector) where TSource : class =>
            System.Reactive.Linq.Observable.Create<TProperty>(observer =>
            {
                if (Gone(source))
                {
                    observer.OnCompleted();
                    return System.Reactive.Disposables.Disposable.Empty;
                }
                var comparer = EqualityComparer<TProperty>.Default;
                var last = propertySelector(source);
                observer.OnNext(last);
                return FrameLoop.EveryFrame(() =>
                {
                    if (Gone(source))
                    {
                        observer.OnCompleted();
                        return;
                    }
                    var value = propertySelector(source);
                    if (comparer.Equals(value, last)) return;
                    last = value;
                    observer.OnNext(value);
                });
            });

        /// <summary>
        /// A plain, non-Unity source is held by a strong reference here, so its stream never
        /// completes. UniRx holds such a source weakly and completes the stream once it has been
        /// garbage-collected.
        /// </summary>
        static bool Gone(object source) => source == null || (source is UnityEngine.Object o && o == null);
    }
}
