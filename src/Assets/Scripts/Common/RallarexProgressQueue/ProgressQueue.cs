/*
 * Runs queued items one after another. Start calls MoveNext, which takes the next item from the
 * SmQueue and starts it. A UniRx coroutine watches the item until it reports done, then calls
 * MoveNext again. When GetNext returns null, completed is set and onComplete fires. Stop halts the
 * current item and cancels the watcher, so the chain ends without completing.
 */
using System;
using System.Collections;
using Assets.Scripts.Common.RallarexProgressQueue.Core;
using Assets.Scripts.Common.Core;
using UniRx;
using UnityEngine;
using UnityEngine.Events;

namespace Assets.Scripts.Common.RallarexProgressQueue
{
    /// <summary>
    /// Bir surec tamamlandıktan sonra sıradakini calıstıran queue
    /// </summary>
    public class ProgressQueue : IProgressQueue
    {
        private SmQueue<IProgressQueueItem> _list;

        private IProgressQueueItem _currItem;
        public event Action onComplete;

        public event Action<IProgressQueueItem> onItemStartDown;

        public bool completed { get; private set; }


        public ProgressQueue()
        {
            _list = new SmQueue<IProgressQueueItem>();
            // No-op handlers let Invoke run without null checks even when nobody has subscribed.
            onComplete = () => { };
            onItemStartDown = (a) => { };

            completed = false;
        }

        // queue de gosterilen aktif item 
        public int CurrQueIndex => _list.index;


        public void Add(IProgressQueueItem item)
        {
            _list.Add(item);
        }

        public void Start()
        {
            // baslat
            MoveNext();
        }

        private IDisposable currCoroutine;

        private void MoveNext()
        {

            // iptal edilmemis süreci iptal.
            if (currCoroutine != null)
            {
                // Disposes the previous watcher before a new one is assigned to currCoroutine.
                currCoroutine.Dispose();
                currCoroutine = null;
            }
            var nextItem = _list.GetNext();
            if (nextItem != null)
            {
                _currItem = nextItem;
                _currItem.Start();
                currCoroutine =  Observable.FromCoroutine(CheckCurrItem)
                    .Subscribe(
                        x => { Debug.Log("next action  :   " + x); },
                        () => { MoveNext(); });

                // Fires after the item has started and its watcher is subscribed.
                onItemStartDown.Invoke(_currItem);
            }
            else
            {
                completed = true;
                onComplete.Invoke();
            }
        }

        private IEnumerator CheckCurrItem()
        {
            // Returns the yield instruction itself as the enumerator, so the coroutine keeps
            // waiting while the item's done is false.
            var p = new WaitForQueueItemComplete(_currItem);
            return p;
        }

        // yapılan isleri iptal et.
        public void Stop()
        {
            if (_currItem != null)
            {
                _currItem.Stop();
                _currItem = null;
            }

            if (currCoroutine != null)
            {
                currCoroutine.Dispose();
                currCoroutine = null;
            }
        }
    }
}
