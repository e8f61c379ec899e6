/*
 * Holds a scene-wide instance, set in Awake and cleared in OnDestroy, that MapMenuButton calls
 * after a hover delay. On PC with showBubbleOnPc set, OnButtonHover shows the title in the shared
 * message box bubble and moves the bubble next to the hovered button.
 */
using App.EvneMex;
using App.EvneMex.Helpers;
using App.Comp;
using App.Dm;
using Assets.Scripts.Common.CommonUI.UIComps;
using UnityEngine;

namespace Assets.Scripts.Mdl.MapMenu
{
    public class PcMapMenuBubbleComp : MonoBehaviour
    {
        public bool showBubbleOnPc;
        public Camera _cam;

        public static PcMapMenuBubbleComp instance;
        private AudioSource _audioSource;

        void Awake()
        {
            instance = this;
        }

        private void OnDestroy()
        {
            instance = null;
        }

        void Start()
        {
        }

        public void OnButtonHover(Transform targetButton, string title)
        {
            if (!AlcConfig.isPc) return;

            if (showBubbleOnPc)
            {
                var msgBox = MessageBoxMed.ins;

                msgBox.InitView();
                var vw = msgBox.GetView();
                vw.minBubbleHeight = 130;
                var bubbleSection = vw.bubbleSection;

                var bepdlu = bubbleSection.sizeDelta;
                bepdlu.x = 330f;
                bepdlu.y = 130f;
                bubbleSection.sizeDelta = bepdlu;

                vw.ShowInfoMessage(title, 3);
                var container = vw.containerRect;

                // Converts the button position to screen pixels, then scales the screen size and
                // the point by the message box canvas factor so they share its units.
                var buttonScreen = _cam.WorldToScreenPoint(targetButton.position);
                var scaleFactor = FenbetoCanvasRect.scaleMap["messageBox"];
                var sw = Screen.width * scaleFactor;
                var sh = Screen.height * scaleFactor;
                buttonScreen *= scaleFactor;
                var width = bubbleSection.rect.width + bubbleSection.anchoredPosition.x;
                var height = bubbleSection.rect.height + bubbleSection.anchoredPosition.y;

                // Clamps the position so the bubble's right and top edges stay on screen. Example:
                // with factor 1, a 1920 by 1080 screen and a 330 by 130 bubble at anchored
                // position zero, x is limited to 1590 and y to 950.
                if (buttonScreen.x > sw - width)
                {
                    buttonScreen.x = sw - width;
                }

                if (buttonScreen.y > sh - height)
                {
                    buttonScreen.y = sh - height;
                }

                container.anchoredPosition = buttonScreen;
            }
        }

        /// <summary>
        /// Only on PC, fetches the AudioSource on this object and the locale bundle named
        /// "pc_sound_help_map_menu".
        /// </summary>
        void InitAudio()
        {
            if (AlcConfig.isPc)
            {
                _audioSource = GetComponent<AudioSource>();
                _audioBundle = BundleUtils.GetLocaleBundleByName("pc_sound_help_map_menu");
            }
        }

        private BundleResDm _audioBundle;
    }
}
