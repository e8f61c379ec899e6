/*
 * Shows the question header and plays the question's sound. SetContent opens a one-second window.
 * Update plays the clip once when the window opens and, once the window has passed and playback
 * has stopped, clears waitState. StopAction ends the window and silences the player. SetEntity
 * picks the header texts, falling back to the page's default question, or shows the question image
 * instead. It then refreshes the text layout immediately and again after the end of the frame.
 */
using System;
using System.Collections;
using App;
using ArabicSupport;
using Lms.Elifba;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Lms.Elifba.EbQuiz
{
    public class EbQuizHeaderPanel : MonoBehaviour
    {
        /// <summary>
        /// Starts at 1, so the first frames already count down a window and call Play once on
        /// whatever clip the player holds, even before SetContent.
        /// </summary>
        private float playWaitTime = 1;
        public AudioSource quizSoundPlayer;
        /// <summary>
        /// True from SetContent until the window has elapsed and the player is no longer playing.
        /// </summary>
        public bool waitState = false;
        private bool playBefore = false;
        public Image questionImg;
        public Text trText;
        public Text arText;

        // Start is called before the first frame update
        void Start()
        {
        }

        private void Awake()
        {
        }

        /// <summary>
        /// Restarts the current clip immediately; the wait window and waitState are not touched.
        /// </summary>
        public void RePlay()
        {
            quizSoundPlayer.Play();
        }

        /// <summary>
        /// Starts a one-second window in which Update plays the new clip once.
        /// </summary>
        public void SetContent(AudioClip clip)
        {
            playBefore = false;
            quizSoundPlayer.clip = clip;
            playWaitTime = 1f;
            waitState = true;
        }


        // Update is called once per frame
        void Update()
        {
            if (playWaitTime > 0)
            {
                playWaitTime -= Time.deltaTime;
                // Play is called once in the window; playBefore keeps it from restarting.
                if (!playBefore)
                {
                    playBefore = true;
                    quizSoundPlayer.gameObject.SetActive(true);
                    quizSoundPlayer.Play();
                }
            }
            else if (waitState && !quizSoundPlayer.isPlaying)
            {
                waitState = false;
            }
        }

        /// <summary>
        /// Zeroing the timer sends Update to its second branch, and with the player stopped,
        /// waitState is cleared on the next frame; the player object is reactivated when the next
        /// window starts.
        /// </summary>
        internal void StopAction()
        {
            quizSoundPlayer.Stop();
            quizSoundPlayer.gameObject.SetActive(false);
            playWaitTime = 0;
        }

        public void InitPanel(EbQuizPageView ebQuizPageView)
        {
            if (ebQuizPageView.model.vars.defaultQuestion != null && trText)
            {
                trText.gameObject.SetActive(true);
                trText.text = ebQuizPageView.model.vars.defaultQuestion;
            }
        }

        /// <summary>
        /// trText takes the entity's own header first, then the page's default question; with
        /// neither, it is only kept visible with whatever text it already had.
        /// </summary>
        public void SetEntity(EbQuizPageView ebQuizPageView, EbQuizEntityDm currEntity)
        {
            if (!string.IsNullOrEmpty(currEntity.headerArText))
            {
                arText.gameObject.SetActive(true);
                var txt = currEntity.headerArText;
                txt = txt.Trim();
                txt = ArabicFixer.Fix(txt);
                arText.text = txt;
            }
            else if (arText)
            {
                arText.gameObject.SetActive(false);
            }
            
            if (currEntity.headerTrText != null)
            {
                trText.gameObject.SetActive(true);
                trText.text = currEntity.headerTrText.Trim();
            }
            else if (ebQuizPageView.model.vars.defaultQuestion != null)
            {
                trText.gameObject.SetActive(true);
                trText.text = ebQuizPageView.model.vars.defaultQuestion;
            }
            else if (trText)
            {
                trText.gameObject.SetActive(true);
            }

            // Any header text hides the question image; with no header text, the image is shown
            // only when the entity names one, and otherwise it keeps its previous state.
            if (currEntity.headerArText != null || currEntity.headerTrText != null)
            {
                 UpdateTextLayouts();
                 StartCoroutine(LateUpdateLayout());
                 
                if (questionImg)
                {
                    questionImg.gameObject.SetActive(false);
                }
            }
            else
            {
                if (questionImg && currEntity.questionImg != null)
                {
                    questionImg.gameObject.SetActive(true);
                    var spr = EbAssetProvider.current.LoadContentAsset<Sprite>(currEntity.questionImg);
                    questionImg.sprite = spr;
                    questionImg.preserveAspect = true;
                }
            }
        }

        /// <summary>
        /// Marks both texts and their shared parent for rebuild and forces the canvases to update,
        /// so the HorizontalLayoutGroup places them with a spacing of 22.
        /// </summary>
        void UpdateTextLayouts()
        {
            if (trText)
            {
                var trTexfLeyoutGroup = trText.transform.parent.GetComponent<HorizontalLayoutGroup>();
                trTexfLeyoutGroup.spacing = 22;
                arText.rectTransform.ForceUpdateRectTransforms();
                LayoutRebuilder.MarkLayoutForRebuild(arText.rectTransform);
                trText.rectTransform.ForceUpdateRectTransforms();
                LayoutRebuilder.MarkLayoutForRebuild(trText.rectTransform);
                LayoutRebuilder.MarkLayoutForRebuild(trText.rectTransform.parent as RectTransform);
            }
            Canvas.ForceUpdateCanvases();
        }

        /// <summary>
        /// A second pass after the frame, because the sizes the texts report during the first pass
        /// may not yet reflect their new content.
        /// </summary>
        private IEnumerator LateUpdateLayout()
        {
            yield return new WaitForEndOfFrame();
            UpdateTextLayouts();
        }
    }
}
