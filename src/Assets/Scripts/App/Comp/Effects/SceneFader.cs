/*
 * Fades a full-screen UI Image in or out by changing its alpha every frame. StartFadeIn turns the
 * GameObject on and picks a look: the map sprite tinted white for BacktoMapMenu, otherwise no
 * sprite on black. It then sets the direction to +1, and StartFadeOut sets it to -1. Update moves
 * alpha at fadeSpeed per second, clamped to [fadeOutLimit, fadeInLimit], copies it into drawColor
 * and pushes that color to target. Once alpha equals endFade the fade stops, and if that end was
 * the fade-out limit the GameObject is switched off.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using App.Dm;

namespace Assets.Scripts.App.Comp.Effects
{
    public class SceneFader : MonoBehaviour
    {
        public Image target;
        public Sprite mapSprite;
        public float fadeSpeed = 0.4f;

        public float alpha;
        float endFade = 0.6f;
        /// <summary>
        /// Fade direction: 1 while fading in, -1 while fading out, 0 when idle. Update skips all
        /// work at 0.
        /// </summary>
        int fadeDir;
        public Action onFaceCompleted;
        private Color drawColor;
        public float fadeInLimit = 0.6f;
        public float fadeOutLimit = 0.0f;
        void Awake()
        {
            // drawColor starts as a copy of the image's color. Color is a struct, so every later
            // change is written back with a full reassignment to target.color.
            drawColor = target.color;
        }

        // Use this for initialization
        void Start()
        {

        }

        // Update is called once per frame
        void Update()
        {
            if (fadeDir != 0)
            {
                // The step is per second, not per frame. With fadeSpeed 0.4, going from 0.1 to 0.6
                // takes (0.6 - 0.1) / 0.4 = 1.25 seconds at any frame rate.
                alpha += (fadeDir * fadeSpeed * Time.deltaTime);
                alpha = Mathf.Clamp(alpha, fadeOutLimit, fadeInLimit);
                if (alpha == endFade)
                {
                    fadeDir = 0;
                    // With the default fadeOutLimit of 0, a fade-out (endFade 0) ends here and
                    // hides the object once alpha is clamped down to 0.
                    if (endFade == fadeOutLimit)
                    {
                        FadeOutEndAction();
                    }
                }
                drawColor.a = alpha;
                target.color = drawColor;
            }
        }

        void FadeOutEndAction()
        {
            this.gameObject.SetActive(false);
        }
        public void StartFadeIn(SceneAction sceneAct)
        {
            if (fadeDir != 1)
            {
                // The object must be active before the fade starts, because Update only runs on
                // active objects.
                this.gameObject.SetActive(true);


                // Alpha is raised to at least 0.1, so the image is partly visible on the first
                // frame instead of starting from full transparency.
                if (alpha < 0.1)
                    alpha = 0.1f;

                if (sceneAct == SceneAction.BacktoMapMenu)
                {
                    target.sprite = mapSprite;
                    drawColor = Color.white;
                    drawColor.a = alpha;
                    target.color = drawColor;
                }
                else
                {
                    target.sprite = null;
                    drawColor = Color.black;
                    drawColor.a = alpha;
                    target.color = drawColor;
                }

                fadeDir = 1;
                endFade = 1;
            }
        }

        public void StartFadeOut()
        {
            // A fader that is already hidden, or already fading out, ignores the call.
            if (fadeDir != -1 && this.gameObject.activeSelf)
            {
                fadeDir = -1;
                endFade = 0;
            }
        }
    }


}
