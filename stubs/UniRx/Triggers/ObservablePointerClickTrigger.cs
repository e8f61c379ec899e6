// Stand-in for UniRx.Triggers' ObservableTriggerBase and ObservablePointerClickTrigger (UniRx): Start and clicks as streams.
using System;
using UnityEngine;
using UnityEngine.EventSystems;

namespace UniRx.Triggers
{
    /// <summary>
    /// Only the Start stream is offered here. UniRx's base trigger also exposes AwakeAsObservable
    /// and OnDestroyAsObservable.
    /// </summary>
    public abstract class ObservableTriggerBase : MonoBehaviour
    {
        bool calledStart;
        Subject<Unit> start;

        // Emits once when Start has run (at once if it already has), then completes.
        public IObservable<Unit> StartAsObservable()
        {
            if (calledStart) return Observable.Return(Unit.Default);
            return start ?? (start = new Subject<Unit>());
        }

        void Start()
        {
            calledStart = true;
            if (start == null) return;
            start.OnNext(Unit.Default);
            start.OnCompleted();
        }

        void OnDestroy()
        {
            RaiseOnCompletedOnDestroy();
            start?.OnCompleted();
        }

        protected abstract void RaiseOnCompletedOnDestroy();
    }

    public class ObservablePointerClickTrigger : ObservableTriggerBase, IPointerClickHandler
    {
        Subject<PointerEventData> onPointerClick;

        void IPointerClickHandler.OnPointerClick(PointerEventData eventData) => onPointerClick?.OnNext(eventData);

        public IObservable<PointerEventData> OnPointerClickAsObservable() =>
            onPointerClick ?? (onPointerClick = new Subject<PointerEventData>());

        protected override void RaiseOnCompletedOnDestroy() => onPointerClick?.OnCompleted();
    }
}
