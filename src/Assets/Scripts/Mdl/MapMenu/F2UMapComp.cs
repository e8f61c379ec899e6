/*
 * Starts a looping sprite-sheet animation for one map item, taking its texture from the shared
 * "map_f2u_sheet" bundle on first use. Awake fixes the loop settings and, for single-language
 * items, hides the item when the app language differs. BeginAnimation can be called over and over:
 * early calls only trigger the bundle download or wait for it, and once the texture is set, later
 * calls just restart the animator if it has stopped.
 */
using App.EvneMex.Helpers;
using App.EvneMex.ResDownloader;
using App.Dm;
using Assets.Scripts.Common.FlashToUnity;
using UnityEngine;

namespace Assets.Scripts.Mdl.MapMenu
{
    public class F2UMapComp : MonoBehaviour
    {
        public AlcLang visibleLang = AlcLang.tr;
        public bool isAnimationBeginBefore;
        public string sourceTextureName;
        public F2UAnimator target;
        public bool showOnlySingleLang;
        private bool blocked;

        private void Awake()
        {
            target.autoPlay = true;
            target.looping = true;

            // Both this object and the animator's object are deactivated, which also covers a
            // target that lives on a separate GameObject.
            if (showOnlySingleLang)
            {
                var lang = LangDm.GetLang();
                if (visibleLang != lang)
                {
                    gameObject.SetActive(false);
                    target.gameObject.SetActive(false);
                }
            }
        }


        public void BeginAnimation()
        {
            if (blocked)
            {
                return;
            }

            // After the first successful setup, this only restarts playback when it has stopped,
            // with no bundle lookup.
            if (isAnimationBeginBefore)
            {
                if (!target.isPlaying)
                {
                    target.StartAnimation();
                }

                return;
            }

            var bnle = PostBundleDownloader.map["map_f2u_sheet"];


            // The first call only asks for the bundle and returns. Nothing plays until a later
            // call finds the bundle past Idle and Downloading.
            if (bnle.currState == PostBundleState.Uninitialized)
            {
                bnle.PrepareBundle();
                return;
            }

            if (bnle.currState == PostBundleState.Downloading)
            {
                return;
            }

            // Set before the texture load, so every later call takes the shortcut above.
            isAnimationBeginBefore = true;


            // The texture is loaded from the bundle only when the animator has none assigned yet.
            if (target.sourceTexture == null)
            {
                var spr = bnle.LoadAsset<Sprite>(sourceTextureName);
                if (spr == null)
                {
                    Debug.LogError(sourceTextureName + " yüklenemedi ");
                    return;
                }

                var texture = spr.texture;
                target.sourceTexture = texture;
            }

            target.StartAnimation();
        }
    }
}
