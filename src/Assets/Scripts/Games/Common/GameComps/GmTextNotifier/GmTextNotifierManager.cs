/*
 * Shows queued text messages one at a time, creating a view from viewPrefab under holderRect for
 * each message. AddText enqueues a model and starts showing it only when no view is current. Each
 * view's onComplete calls ShowNextView, and when the queue is empty onQueueCompleted fires once
 * and is cleared. SetTextColor colours introText and every view created after the call.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Games.Common.GameComps.GmTextNotifier
{
    public class GmTextNotifierManager : MonoBehaviour
    {
        /// <summary>
        /// Created in Awake, so AddText must not be called before this component has awoken.
        /// </summary>
        public Queue<GmTextNotifierVm> queue;

        public GmTextNotifierView currView;
        public GmTextNotifierView viewPrefab;

        public RectTransform holderRect;

        public Action onQueueCompleted;

        public Text introText;

        private Color? textColor;

        void Awake()
        {
            queue = new Queue<GmTextNotifierVm>();
        }

        public GmTextNotifierVm AddText(string text, float duration)
        {
            var addedModel = new GmTextNotifierVm
            {
                duration = duration,
                text = text
            };
            return AddText(addedModel);
        }

        public GmTextNotifierVm AddText(GmTextNotifierVm model)
        {
            queue.Enqueue(model);
            // While a view is showing, the new model waits in the queue.
            if (currView == null)
            {
                ShowNextView();
            }

            return model;
        }

        private void ShowNextView()
        {
            if (queue.Count > 0)
            {
                var nextModel = queue.Dequeue();
                // DestroyView stops the old view's running tweens and clears its model and
                // callbacks; this method does not destroy its GameObject.
                if (currView)
                {
                    currView.DestroyView();
                }

                currView = Instantiate(viewPrefab, holderRect, false);
                currView.gameObject.SetActive(true);

                // When a view completes it pulls the next model, so the chain runs until the queue
                // is empty.
                currView.onComplete = ShowNextView;


                // textColor stays null until SetTextColor is called, so views keep the prefab's
                // colour until then.
                if (textColor.HasValue)
                {
                    currView.targetLabel.color = textColor.Value;
                }

                currView.InitView(nextModel);
            }
            else
            {
                currView = null;
                // Cleared after the call so the callback fires only once; it must be set again for
                // the next batch.
                onQueueCompleted?.Invoke();
                onQueueCompleted = null;
            }
        }

        public void ClearQueue()
        {
            if (currView)
            {
                currView.DestroyView();
                currView = null;
            }


            while (queue.Count > 0)
            {
                queue.Dequeue();
            }

            // Cleared without being called, so a cleared queue does not report completion.
            onQueueCompleted = null;
        }

        public GmTextNotifierVm AddPopupText(string text, float duration = 1f)
        {
            // Popup preset: with a duration of 1, the 0.4 s entrance and 0.3 s exit leave 0.3 s
            // fully shown.
            var addedModel = new GmTextNotifierVm
            {
                text = text,
                duration = duration,
                showDuration = 0.4f,
                hideDuration = 0.3f,
                showAnimType = GmtAnimType.FadeAndScale,
                hideAnimType = GmtAnimType.FadeAndScale,
                waitingAnimType = GmtWaitingAnimType.None
            };
            return AddText(addedModel);
        }

        public void SetTextColor(Color txtColor)
        {
            introText.color = txtColor;
            textColor = txtColor;
        }
    }
}
