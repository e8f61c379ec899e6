using System;
using UnityEngine;


namespace Assets.Scripts.Common.CommonComps.ColoringComps
{
    /// <summary>
    /// One segment of a colour cycle. It holds its colour, then blends toward the next item's
    /// colour during its last tweenTime seconds. All times are absolute seconds from the start of
    /// the cycle.
    /// </summary>
    [Serializable]
    public class ColorCycleItem
    {
        public float timeLength = 5;

        public float tweenTime = 3; // color1 den color2 geçiş zamanı.
        
        private bool onProgress;
        public Color color;

        private float startTime;
        private float endTime;

        private float waitTime;

        public bool isPlayingTween;
        private ColorCycleItem nextItem;

        private float tweenStartTime;

        private ColorCyclerComp target;

        /// <summary>
        /// With timeOffset 5, timeLength 5 and tweenTime 3, the item is active from 5 up to 10 and
        /// starts blending at 7.
        /// </summary>
        public void InitDm(float timeOffset, ColorCyclerComp target, ColorCycleItem nextItem)
        {
            startTime = timeOffset;
            endTime = startTime + timeLength;

            this.nextItem = nextItem;
            this.target = target;

            // This goes negative only when tweenTime is longer than endTime.
            this.tweenStartTime = endTime - tweenTime;
            // bir sonraki resme geçmek için kaçıncı saniyede geçiş yapmalı. 
            if (tweenStartTime < 0)
            {
                Debug.LogError("tween start time 0 dan kucuk olamaz");
            }
        }

        /// <summary>
        /// Bu imaja geldiğimizde yapılacaklar.
        /// </summary>
        void OnEnterAction()
        {
            onProgress = true;
            target.SetColor(color);
        }

        /// <summary>
        /// Geçişi tamamlayıp sıradaki iteme geçer.
        /// </summary>
        void OnExitAction()
        {
            onProgress = false;
            // The last item has no successor, so the cycler keeps it as the current item.
            if (nextItem != null)
            {
                target.SetColor(nextItem.color);
                target.OnItemChanged(nextItem);
            }
        }

        /// <summary>
        /// Geçiş yapmaya başlarken yapılan aksiyon
        /// </summary>
        void OnTweenStartAction()
        {
            isPlayingTween = true;
        }


        /// <summary>
        /// Returns true while currTime lies in [startTime, endTime). The first call inside the
        /// window only sets the colour, so tween checks begin on the following call.
        /// </summary>
        public bool CheckTime(float currTime)
        {
            if (currTime >= startTime && currTime < endTime)
            {
                // hold işleminde mi.
                if (!onProgress)
                {
                    OnEnterAction();
                }
                else
                {
                    // check tween start
                    if (!isPlayingTween)
                    {
                        // check if can start
                        if (CanStartTween(currTime))
                        {
                            OnTweenStartAction();
                        }
                    }
                    // tween ilerletme zamanı
                    else if (isPlayingTween)
                    {
                        ProgressTween(currTime);
                    }
                }

                return true;
            }
            else
            {
                // buraya da eğer denk gelmiş ise ,onprogress = false çünkü çıkmıştır.
                if (onProgress)
                {
                    // Exit runs once, on the first call outside the window after the item was
                    // entered.
                    OnExitAction();
                }

                return false;
            }
        }

        // tween ilerletme
        public void ProgressTween(float currTime)
        {
            // tween süresi :  global değişken. 0 - tweentime 
            // bulunan süre :
            var currTweenTime = currTime - tweenStartTime;

            // satart color ad end color arasındaki değeri current tween valie ye göre hesaplamalı.
            var ratio = currTweenTime / tweenTime;
            // The last item has no target colour, so it never blends.
            if (nextItem != null)
            {
                var a = nextItem.color;
                // With tweenStartTime 7, tweenTime 3 and currTime 8.5 the ratio is 0.5. Color.Lerp
                // clamps the ratio to the 0 to 1 range.
                var res = Color.Lerp(color, a, ratio);
                target.SetColor(res);
            }
        }

        // tweenin başlayabilir mi kontrolü
        public bool CanStartTween(float currTime)
        {
            // This guard makes the tween start only once per item.
            if (isPlayingTween)
                return false;

            if (currTime >= tweenStartTime)
            {
                isPlayingTween = true;
                return true;
            }
            else
                return false;
        }
    }
}
