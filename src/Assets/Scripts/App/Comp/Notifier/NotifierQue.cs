/*
 * Holds a static first-in-first-out queue of notifier messages, each with a duration in seconds
 * (10 by default). Add enqueues an item. When onProgress is false, Add takes the head of the queue
 * into currItem and runs ShowNext as a UniRx coroutine, which waits currItem.duration seconds.
 * ShowItem passes an item to Toast.Show as a MESSAGE with size 2.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using UniRx;
using System.Collections;
namespace Assets.Scripts.App.Comp.Notifier
{
    public class NotifierQue
    {
        /// <summary>
        /// The queue and currItem are static, so every caller in the process shares one queue.
        /// </summary>
        static Queue<QueItem> que = new Queue<QueItem>();
        static bool onProgress = false;
        class QueItem
        {
            public int duration;
            public string message;
        }

        static QueItem currItem;
        public static void Add(string message, int duration=10)
        {
            que.Enqueue(new QueItem() { duration = duration, message = message });
            if (!onProgress)
            {
                currItem = que.Dequeue();
                // Subscribing is what starts the coroutine. Observable.FromCoroutine does nothing
                // until it has a subscriber.
                Observable.FromCoroutine(ShowNext).Subscribe();
            }
        }
        
        static IEnumerator ShowNext()
        {

            
            yield return Observable.Timer(TimeSpan.FromSeconds(currItem.duration)).ToYieldInstruction();
            
        }
        static void ShowItem(QueItem item)
        {
            Toast.Show(item.message, item.duration, ToastType.MESSAGE, 2);
        }
    }
}
