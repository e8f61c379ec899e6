/*
 * Plays the basket explosion and recovery sequence. StartAnim shows the object, fades the
 * explosion renderer in over one second and starts its frame animation. When the animation reports
 * its end, the last frame is held and a 3-2-1 countdown runs with a spinning refresh icon. After
 * the countdown the renderer fades out over 0.4 seconds, both objects are hidden and onComplete is
 * invoked.
 */
using System.Collections;
using DG.Tweening;
using TMPro;
using UnityEngine;
using Assets.Scripts.Common.FlashToUnity;
using UnityEngine.Events;

namespace Assets.Scripts.Games.EggCatching.PlayObjects
{
    public class ECBasketExplodingComp : MonoBehaviour
    {
        public SpriteRenderer refreshIcon;
        public TextMeshPro textComp;
        public System.Action onComplete;
        public bool animActive;
        public bool countBackActive;
        public F2UAnimator explodeAnim;

        void Start()
        {
            // This is hooked once in Start; the countdown only begins through this listener.
            this.explodeAnim.onEndOfFrame.AddListener(OnAnimFrameEnded);
        }

        void OnAnimFrameEnded()
        {
            this.countBackActive = true;
            // Holds the final frame so the exploded image stays up during the countdown.
            this.explodeAnim.GotoFrame(this.explodeAnim.frameCount - 1);

            StartCoroutine(CountBackAction());
        }

        IEnumerator CountBackAction()
        {
            this.textComp.text = "3";
            this.textComp.gameObject.SetActive(true);
            refreshIcon.gameObject.SetActive(true);
            // Shows 3, 2 and 1 for one second each, about three seconds in total.
            for (int i = 3; i > 0; i--)
            {
                this.textComp.text = i.ToString();
                yield return new WaitForSeconds(1);
            }
            DisableComp();
        }

        void DisableComp()
        {
            var col = explodeAnim.targetRenderer.color;
            // Alpha is forced to 1 so the fade always starts from fully visible.
            col.a = 1;
            explodeAnim.targetRenderer.color = col;
            explodeAnim.targetRenderer.DOFade(0, 0.4f).OnComplete(() =>
             {
                 animActive = false;
                 countBackActive = false;
                 gameObject.SetActive(false);
                 this.explodeAnim.gameObject.SetActive(false);
                 // onComplete must be set beforehand; ECBasketComp assigns it in its Start.
                 onComplete.Invoke();
             });
        }

        void Update()
        {
            // The icon spins at 250 degrees per second, only during the countdown.
            if (countBackActive && this.gameObject.activeSelf)
            {
                var rot = refreshIcon.transform.localEulerAngles;
                var rotZ = rot.z;
                rotZ -= Time.deltaTime * 250;
                rot.z = rotZ;
                refreshIcon.transform.localEulerAngles = rot;
            }
        }
        public void StartAnim()
        {
            this.animActive = true;
            this.gameObject.SetActive(true);
            this.countBackActive = false;
            this.explodeAnim.gameObject.SetActive(true);
            var col = explodeAnim.targetRenderer.color;
            // The renderer starts transparent so the one-second fade-in is visible.
            col.a = 0;
            explodeAnim.targetRenderer.color = col;
            explodeAnim.targetRenderer.DOFade(1, 1.0f);
            this.explodeAnim.StartAnimation();
            this.textComp.text = "3";
            this.refreshIcon.gameObject.SetActive(false);
            this.textComp.gameObject.SetActive(false);
        }
    }
}
