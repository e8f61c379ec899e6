/*
 * Gives press feedback on a UI element. On pointer down it tweens the scale to downScale and, when
 * a sound name is set, plays that sound through the shared effect player. On pointer up it tweens
 * the scale back to 1, with the same duration and ease.
 */
using Assets.Scripts.Mdl.Media.Sound;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Assets.Scripts.Common.FenbetoTween.DoExt.UITweens
{
    public class DoExBubleButtton : MonoBehaviour, IPointerClickHandler, IPointerDownHandler, IPointerUpHandler
    {

        public float duration = 0.5f;
        public float downScale = 1.1f;
        public bool doEase = true;
        public Ease ease = Ease.InBack;
        public string downSoundName;


        public void OnPointerClick(PointerEventData eventData)
        {
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            // DOScale with a single float sets all three axes, so 1.1 enlarges the object evenly
            // by ten percent.
            this.transform.DOScale(downScale, duration).SetEase(ease);
            if (string.IsNullOrEmpty(downSoundName) == false)
            {
                GmEffectPlayer.ins.Play(downSoundName, 1);
            }
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            this.transform.DOScale(1, duration).SetEase(ease);
        }
    }
}
