// Stand-in for UniRx.Observable (UniRx): frame-loop factories (coroutines, timers, frames) and the operators the code uses.
using System;
using System.Collections;
using System.Reactive.Disposables;
using System.Threading;
using UnityEngine;
using Rx = System.Reactive.Linq.Observable;

namespace UniRx
{
    public static partial class Observable
    {
        // Runs the coroutine on the engine when subscribed; emits Unit once at the end (or at every yield) and completes.
        // Disposing stops the coroutine.
        public static IObservable<Unit> FromCoroutine(Func<IEnumerator> coroutine, bool publishEveryYield = false) =>
            Rx.Create<Unit>(observer =>
            {
                var cancel = new CancellationTokenSource();
                var co = EngineHost.StartCoroutine(WrapCoroutine(coroutine(), observer, publishEveryYield, cancel.Token));
                return Disposable.Create(() =>
                {
                    cancel.Cancel();
                    if (co != null) EngineHost.StopCoroutine(co);
                });
            });

        // The coroutine pushes its own values; disposing cancels the token and the coroutine decides when to stop.
        public static IObservable<T> FromCoroutine<T>(Func<IObserver<T>, CancellationToken, IEnumerator> coroutine) =>
            Rx.Create<T>(observer =>
            {
                var cancel = new CancellationTokenSource();
                EngineHost.StartCoroutine(coroutine(observer, cancel.Token));
                return Disposable.Create(cancel.Cancel);
            });

        static IEnumerator WrapCoroutine(IEnumerator inner, IObserver<Unit> observer, bool publishEveryYield, CancellationToken token)
        {
            while (!token.IsCancellationRequested)
            {
                bool moved;
                try { moved = inner.MoveNext(); }
                catch (Exception e)
                {
                    observer.OnError(e);
                    yield break;
                }
                if (!moved)
                {
                    if (!publishEveryYield) observer.OnNext(Unit.Default);
                    observer.OnCompleted();
                    yield break;
                }
                if (publishEveryYield) observer.OnNext(Unit.Default);
                yield return inner.Current;
            }
        }

        public static IObservable<long> Timer(TimeSpan dueTime) => Rx.Timer(dueTime, FrameScheduler.Instance);

        public static IObservable<long> Timer(TimeSpan dueTime, TimeSpan period) => Rx.Timer(dueTime, period, FrameScheduler.Instance);

        public static IObservable<long> Interval(TimeSpan period) => Rx.Interval(period, FrameScheduler.Instance);

        // Emits 0 after dueTimeFrameCount frames, then (with a period) the next count every periodFrameCount frames.
        public static IObservable<long> TimerFrame(int dueTimeFrameCount) => FrameTimer(dueTimeFrameCount, -1);

        public static IObservable<long> TimerFrame(int dueTimeFrameCount, int periodFrameCount) =>
            FrameTimer(dueTimeFrameCount, periodFrameCount);

        public static IObservable<long> IntervalFrame(int intervalFrameCount) => FrameTimer(intervalFrameCount, intervalFrameCount);

        // Emits the running count 0, 1, 2... on every frame's update.
        public static IObservable<long> EveryUpdate() => FrameTimer(1, 1);

        public static IObservable<Unit> NextFrame() => Rx.Select(FrameTimer(1, -1), _ => Unit.Default);

        /// <summary>
        /// Frames are counted only at the update step. UniRx's TimerFrame and IntervalFrame also
        /// take a FrameCountType, which can count FixedUpdate or end-of-frame ticks instead.
        /// </summary>
        static IObservable<long> FrameTimer(int dueFrames, int periodFrames) =>
            Rx.Create<long>(observer =>
            {
                int next = Time.frameCount + Math.Max(1, dueFrames);
                long count = 0;
                return FrameLoop.EveryFrame(() =>
                {
                    if (Time.frameCount < next) return;
                    observer.OnNext(count++);
                    if (periodFrames < 0) observer.OnCompleted();
                    else next = Time.frameCount + Math.Max(1, periodFrames);
                });
            });

        public static IObservable<T> Return<T>(T value) => Rx.Return(value);

        public static IObservable<Unit> ReturnUnit() => Rx.Return(Unit.Default);

        public static IObservable<T> Empty<T>() => Rx.Empty<T>();

        public static IObservable<T> Never<T>() => Rx.Never<T>();

        public static IObservable<TResult> Select<T, TResult>(this IObservable<T> source, Func<T, TResult> selector) =>
            Rx.Select(source, selector);

        public static IObservable<T> Where<T>(this IObservable<T> source, Func<T, bool> predicate) => Rx.Where(source, predicate);

        public static IObservable<T> Do<T>(this IObservable<T> source, Action<T> onNext) => Rx.Do(source, onNext);

        public static IObservable<T> DoOnError<T>(this IObservable<T> source, Action<Exception> onError) =>
            Rx.Do(source, _ => { }, onError);

        public static IObservable<T> DoOnCompleted<T>(this IObservable<T> source, Action onCompleted) =>
            Rx.Do(source, _ => { }, onCompleted);

        public static IObservable<T> Take<T>(this IObservable<T> source, int count) => Rx.Take(source, count);

        public static IObservable<T> Skip<T>(this IObservable<T> source, int count) => Rx.Skip(source, count);

        public static IObservable<T> First<T>(this IObservable<T> source) => Rx.FirstAsync(source);

        public static IObservable<T> First<T>(this IObservable<T> source, Func<T, bool> predicate) => Rx.FirstAsync(source, predicate);

        public static IObservable<T> Last<T>(this IObservable<T> source) => Rx.LastAsync(source);

        public static IObservable<T> Last<T>(this IObservable<T> source, Func<T, bool> predicate) => Rx.LastAsync(source, predicate);

        // Time is the engine's scaled game time.
        public static IObservable<T> Timeout<T>(this IObservable<T> source, TimeSpan dueTime) =>
            Rx.Timeout(source, dueTime, FrameScheduler.Instance);

        public static IObservable<T> Delay<T>(this IObservable<T> source, TimeSpan dueTime) =>
            Rx.Delay(source, dueTime, FrameScheduler.Instance);

        // Passes each notification on frameCount frames after it arrived (errors at once).
        public static IObservable<T> DelayFrame<T>(this IObservable<T> source, int frameCount) =>
            Rx.Create<T>(observer =>
            {
                var pending = new System.Collections.Generic.Queue<(int frame, Action send)>();
                var tick = FrameLoop.EveryFrame(() =>
                {
                    while (pending.Count > 0 && pending.Peek().frame <= Time.frameCount) pending.Dequeue().send();
                });
                int Due() => Time.frameCount + Math.Max(1, frameCount);
                var sub = source.Subscribe(Observers.Create(
                    (T x) => pending.Enqueue((Due(), () => observer.OnNext(x))),
                    observer.OnError,
                    () => pending.Enqueue((Due(), observer.OnCompleted))));
                return StableCompositeDisposable.Create(sub, tick);
            });

        // Yieldable in a coroutine; the wait ends when the source completes or fails.
        public static ObservableYieldInstruction<T> ToYieldInstruction<T>(this IObservable<T> source) =>
            new ObservableYieldInstruction<T>(source);
    }

    internal static class Observers
    {
        // Missing handlers do nothing, except a missing error handler, which rethrows as UniRx does.
        public static IObserver<T> Create<T>(Action<T> onNext, Action<Exception> onError, Action onCompleted) =>
            System.Reactive.Observer.Create(onNext ?? (_ => { }), onError ?? Rethrow, onCompleted ?? (() => { }));

        static void Rethrow(Exception e) => System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e).Throw();
    }

    public class ObservableYieldInstruction<T> : CustomYieldInstruction, IDisposable
    {
        readonly IDisposable subscription;

        public ObservableYieldInstruction(IObservable<T> source)
        {
            subscription = source.Subscribe(Observers.Create<T>(
                x => { Result = x; HasResult = true; },
                e => { Error = e; IsDone = true; },
                () => IsDone = true));
        }

        public bool IsDone { get; private set; }
        public bool HasResult { get; private set; }
        public T Result { get; private set; }
        public bool HasError => Error != null;
        public Exception Error { get; private set; }

        /// <summary>
        /// An error is only stored in Error and ends the wait. By default, UniRx's instruction
        /// rethrows the error inside the waiting coroutine, since ToYieldInstruction's throwOnError
        /// defaults to true.
        /// </summary>
        public override bool keepWaiting => !IsDone;

        public void Dispose() => subscription.Dispose();
    }
}
