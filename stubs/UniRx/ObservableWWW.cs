// Stand-in for UniRx.ObservableWWW (UniRx): a legacy WWW request as a stream, polled on the engine frame loop.
using System;
using System.Collections;
using System.Reactive.Disposables;
using UnityEngine;

namespace UniRx
{
    public static class ObservableWWW
    {
        public static IObservable<WWW> GetWWW(string url) =>
            System.Reactive.Linq.Observable.Create<WWW>(observer =>
            {
                var www = new WWW(url);
                var co = EngineHost.StartCoroutine(Fetch(www, observer));
                return Disposable.Create(() =>
                {
                    EngineHost.StopCoroutine(co);
                    if (!www.isDone) www.Dispose();
                });
            });

        static IEnumerator Fetch(WWW www, IObserver<WWW> observer)
        {
            while (!www.isDone) yield return null;
            if (!string.IsNullOrEmpty(www.error)) observer.OnError(new WWWErrorException(www));
            else
            {
                observer.OnNext(www);
                observer.OnCompleted();
            }
        }
    }

    /// <summary>
    /// This exception keeps only the request and its raw error text. UniRx's version also exposes
    /// the parsed status code, response text and response headers.
    /// </summary>
    public class WWWErrorException : Exception
    {
        public WWWErrorException(WWW www) : base(www.error)
        {
            WWW = www;
            RawErrorMessage = www.error;
        }

        public WWW WWW { get; }
        public string RawErrorMessage { get; }
    }
}
