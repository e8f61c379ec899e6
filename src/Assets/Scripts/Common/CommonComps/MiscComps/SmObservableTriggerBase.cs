/*
 * Lets other code wait for a component's Awake and Start: each Unity message sets its flag, runs
 * the subclass hook, then fires and completes the subject that early subscribers created on
 * demand.
 */
using System;
using UniRx;
using UnityEngine;

namespace Assets.Scripts.Common.CommonComps.MiscComps
{
    /// <summary>
    /// Component base that lets others wait for its Awake and Start: each observable emits once
    /// and completes, also for subscriptions made after the event.
    /// </summary>
    public abstract class SmObservableTriggerBase : MonoBehaviour
    {
        private bool calledAwake;
        private bool calledStart;
        private Subject<Unit> awake;
        private Subject<Unit> start;

        private void Awake()
        {
            calledAwake = true;
            // The hook runs before subscribers are notified, so subclass setup is finished when
            // they react.
            RaiseOnAwake();
            Emit(awake);
        }

        private void Start()
        {
            calledStart = true;
            RaiseOnStart();
            Emit(start);
        }

        private void OnDestroy()
        {
            RaiseOnCompletedOnDestroy();
            // Subscribers still waiting when the object is destroyed get completion without a
            // value.
            awake?.OnCompleted();
            start?.OnCompleted();
        }

        private static void Emit(Subject<Unit> subject)
        {
            if (subject == null)
                return;
            subject.OnNext(Unit.Default);
            subject.OnCompleted();
        }

        public IObservable<Unit> AwakeAsObservable()
        {
            // Before Awake, subscribers share one lazily created subject; afterwards that subject
            // has already completed, so the flag hands them an observable that emits a single
            // value at once instead.
            return calledAwake ? Observable.Return(Unit.Default) : awake ?? (awake = new Subject<Unit>());
        }

        public IObservable<Unit> StartAsObservable()
        {
            return calledStart ? Observable.Return(Unit.Default) : start ?? (start = new Subject<Unit>());
        }

        protected virtual void RaiseOnAwake()
        {
        }

        protected virtual void RaiseOnStart()
        {
        }

        protected virtual void RaiseOnCompletedOnDestroy()
        {
        }
    }
}
