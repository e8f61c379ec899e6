// Stand-in for UniRx's UnityUIComponentExtensions (UniRx): Button clicks as a stream, and a stream written into a Text.
using System;
using System.Reactive.Disposables;
using UnityEngine.Events;
using UnityEngine.UI;

namespace UniRx
{
    public static class UnityUIComponentExtensions
    {
        public static IObservable<Unit> OnClickAsObservable(this Button button) =>
            System.Reactive.Linq.Observable.Create<Unit>(observer =>
            {
                UnityAction handler = () => observer.OnNext(Unit.Default);
                button.onClick.AddListener(handler);
                return Disposable.Create(() => button.onClick.RemoveListener(handler));
            });

        public static IDisposable SubscribeToText<T>(this IObservable<T> source, Text text) =>
            source.Subscribe(Observers.Create<T>(x => text.text = x == null ? "" : x.ToString(), null, null));
    }
}
