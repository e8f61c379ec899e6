/*
 * Shows a floating score text that fades in and back out over tweenTime seconds while growing to
 * endScale, then destroys its own GameObject. SetScore turns an integer into a localized string
 * through LangDm and hands it to SetText, which starts all the tweens. The textSet flag links
 * SetText to the delayed coroutine started in Start.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using App.Dm;
using DG.Tweening;
using TMPro;

namespace Assets.Scripts.Games.Common.GameComps.ScoreIndicator
{
    public class ScoreGain2DTextView:MonoBehaviour
    {
        public float tweenTime = 2;
        public float endScale = 3;
        public void SetScore(int score){
            string str = LangDm.ins.Lcl("x_puan","_PUAN_",score.ToString());
            this.SetText(str);
        }

        public TextMeshPro textComp;
        /// <summary>
        /// Set by SetText and read by TestComp, so the delayed default score is skipped once any
        /// text has been shown.
        /// </summary>
        private bool textSet;
        public void SetText(string scText){
            textSet = true;
            // Alpha is zeroed before the text is assigned, so the new text starts invisible and
            // the first tween fades it in from zero.
            var color = textComp.color;
            color.a = 0f;
            textComp.color = color;
            textComp.text = scText;

            // Each fade takes half of tweenTime. With tweenTime 2, the fade-in takes 1 s, the
            // fade-out takes 1 s, and OnComplete destroys the object at 2 s.
            float time = tweenTime / 2;
            Sequence seq = DOTween.Sequence();
            seq.Append(DOTween.ToAlpha(()=>{
                return textComp.color;
            },(x)=>{
                textComp.color = x;
            },1.0f,time));
            seq.AppendCallback(()=>{
                
            });
            seq.Append(DOTween.ToAlpha(()=>{
                return textComp.color;
            },(x)=>{
                textComp.color = x;
            },0.0f,time));
            seq.OnComplete(()=>{
                Object.Destroy(this.gameObject);
            });
            // The scale tween runs for 96% of tweenTime (1.92 s when tweenTime is 2), so it ends
            // just before the fade sequence destroys the object.
            transform.DOScale(endScale, (tweenTime*0.96f));
        }

        /// <summary>
        /// Shows a score of 15 two seconds after start, unless a text has been set already.
        /// </summary>
        void Start(){
            StartCoroutine(TestComp());
        }

        IEnumerator TestComp(){
            yield return new WaitForSeconds(2);
            if (!textSet) this.SetScore(15);
        }
    }
}
