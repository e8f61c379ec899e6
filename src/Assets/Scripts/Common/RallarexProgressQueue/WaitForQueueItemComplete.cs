/*
 * Yield instruction that keeps a Unity coroutine suspended until the given queue item's done
 * property becomes true.
 */
using Assets.Scripts.Common.RallarexProgressQueue.Core;
using UnityEngine;

namespace Assets.Scripts.Common.RallarexProgressQueue
{
    public class WaitForQueueItemComplete : CustomYieldInstruction
    {
        private IProgressQueueItem queueItem;

        public WaitForQueueItemComplete(IProgressQueueItem queueItem)
        {
            this.queueItem = queueItem;
        }

        public override bool keepWaiting => !queueItem.done;
    }
}
