/*
 * Holds an action queue created in Awake and a coroutine helper that waits a given number of
 * seconds and then invokes an action. KillAll stops this component's coroutines.
 */
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.Tracing;
using UnityEngine;

namespace Assets.Scripts.Common.CommonComps.MiscComps
{
    public class TimeOutManager : MonoBehaviour
    {

        public Queue<System.Action> que;
        
        private void Awake()
        {
            que = new Queue<System.Action>();
        }

        public void KillAll(bool complete = false)
        {
            // Coroutines are stopped only when complete is false; passing true does nothing.
            if (!complete)
            {
                StopAllCoroutines();
            }
        }

        public void AddQueue(System.Action act, float delay)
        {
        }

        IEnumerator DelayedAction(System.Action act, float waitTime)
        {
            yield return new WaitForSeconds(waitTime);
            act.Invoke();
        }
    }
}
