// Stand-in for UniRx's main-thread scheduling (UniRx): frame ticks, the AddTo watch list and a Time.time Rx scheduler.
using System;
using System.Collections.Generic;
using System.Reactive.Concurrency;
using System.Reactive.Disposables;
using UnityEngine;

namespace UniRx
{
    internal static class FrameLoop
    {
        sealed class Tick : IDisposable
        {
            public Action action;
            public bool removed;
            public void Dispose() => removed = true;
        }

        static readonly List<Tick> ticks = new List<Tick>();
        static readonly List<KeyValuePair<GameObject, IDisposable>> watched = new List<KeyValuePair<GameObject, IDisposable>>();

        static FrameLoop()
        {
            EngineHost.FrameUpdate += RunTicks;
            EngineHost.FrameStarted += DisposeDestroyed;
            EngineHost.FrameEnded += DisposeDestroyed;
            EngineHost.Resetting += () =>
            {
                foreach (var t in ticks) t.removed = true;
                ticks.Clear();
                var list = watched.ToArray();
                watched.Clear();
                foreach (var w in list) w.Value.Dispose();
            };
        }

        // Runs action on every FrameUpdate from the next one on, until the returned handle is disposed.
        internal static IDisposable EveryFrame(Action action)
        {
            var t = new Tick { action = action };
            ticks.Add(t);
            return t;
        }

        // Disposes d once go is destroyed (checked after scene changes and after the frame's deferred destroys).
        internal static void DisposeWith(GameObject go, IDisposable d)
        {
            if (go == null) d.Dispose();
            else watched.Add(new KeyValuePair<GameObject, IDisposable>(go, d));
        }

        static void RunTicks()
        {
            foreach (var t in ticks.ToArray())
            {
                if (t.removed) continue;
                try { t.action(); }
                catch (Exception e) { Debug.LogException(e); }
            }
            ticks.RemoveAll(t => t.removed);
        }

        /// <summary>
        /// Destroyed GameObjects are found only by polling at the start and end of each frame, so
        /// their subscriptions are disposed a little after the destroy. UniRx's AddTo disposes them
        /// from the object's OnDestroy instead.
        /// </summary>
        static void DisposeDestroyed()
        {
            for (int i = watched.Count - 1; i >= 0; i--)
            {
                if (watched[i].Key) continue;
                var d = watched[i].Value;
                watched.RemoveAt(i);
                try { d.Dispose(); }
                catch (Exception e) { Debug.LogException(e); }
            }
        }
    }

    internal sealed class FrameScheduler : IScheduler, ISchedulerPeriodic, IStopwatchProvider, IServiceProvider
    {
        internal static readonly FrameScheduler Instance = new FrameScheduler();
        static readonly DateTimeOffset Epoch = new DateTimeOffset(2000, 1, 1, 0, 0, 0, TimeSpan.Zero);
        const double Epsilon = 1e-5;

        static double Clock => Time.time;

        public DateTimeOffset Now => Epoch + TimeSpan.FromSeconds(Clock);

        public IDisposable Schedule<TState>(TState state, Func<IScheduler, TState, IDisposable> action) =>
            Schedule(state, TimeSpan.Zero, action);

        public IDisposable Schedule<TState>(TState state, DateTimeOffset dueTime, Func<IScheduler, TState, IDisposable> action) =>
            Schedule(state, dueTime - Now, action);

        public IDisposable Schedule<TState>(TState state, TimeSpan dueTime, Func<IScheduler, TState, IDisposable> action)
        {
            double due = Clock + Math.Max(0, dueTime.TotalSeconds);
            var inner = new SerialDisposable();
            IDisposable tick = null;
            tick = FrameLoop.EveryFrame(() =>
            {
                if (Clock < due - Epsilon) return;
                tick.Dispose();
                inner.Disposable = action(this, state);
            });
            return StableCompositeDisposable.Create(tick, inner);
        }

        public IDisposable SchedulePeriodic<TState>(TState state, TimeSpan period, Func<TState, TState> action)
        {
            double step = period.TotalSeconds, next = Clock + step;
            return FrameLoop.EveryFrame(() =>
            {
                if (step <= 0) { state = action(state); return; }
                while (Clock >= next - Epsilon)
                {
                    state = action(state);
                    next += step;
                }
            });
        }

        public IStopwatch StartStopwatch() => new FrameStopwatch(Clock);

        public object GetService(Type serviceType) =>
            serviceType == typeof(ISchedulerPeriodic) || serviceType == typeof(IStopwatchProvider) ? this : null;

        sealed class FrameStopwatch : IStopwatch
        {
            readonly double start;
            public FrameStopwatch(double start) { this.start = start; }
            public TimeSpan Elapsed => TimeSpan.FromSeconds(Clock - start);
        }
    }
}
