/*
 * Turns a Unity AsyncOperation into a UniRx stream of its progress values. The coroutine emits
 * progress once per frame until the operation is done or the subscription is cancelled, then emits
 * a last value and completes. A cancelled subscription gets neither the final value nor
 * completion.
 */
using System.Collections;
using System.Threading;
using UnityEngine;
using UniRx;
using System;

namespace App.Core
{
    public static class AsyncExtension
    {
        public static IObservable<float> ToObservable(this AsyncOperation asyncOperation)
        {
            if (asyncOperation == null)
            {
                // Thrown when ToObservable is called, not when the stream is subscribed.
                throw new System.ArgumentNullException("asyncOperation");
            }

            return Observable.FromCoroutine<float>((observer, cancellationToken) =>
            {
                return RunAsyncOperation(asyncOperation, observer, cancellationToken);
            });
        }

        private static IEnumerator RunAsyncOperation(AsyncOperation asyncOperation, IObserver<float> observer, CancellationToken cancellationToken)
        {
            while (!asyncOperation.isDone && !cancellationToken.IsCancellationRequested)
            {
                // セットされた値（0 ~ 1）を返す.
                observer.OnNext(asyncOperation.progress);
                yield return null;
            }

            if (!cancellationToken.IsCancellationRequested)
            {
                //100%に達さないことがあるから
                observer.OnNext(asyncOperation.progress);
                observer.OnCompleted();
            }
        }
    }

    
}
