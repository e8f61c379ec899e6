/*
 * Covers the quiz until the player starts it. Hiding fades the layer out, then plays an optional
 * intro sound. When the intro stops, or right away if there is none, the layer disables itself and
 * starts a new quiz. Update watches the intro player for its change from playing to stopped.
 * introSoundPlayingState records that edge.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Lms.Elifba.EbQuiz
{
    public class EbQuizStartLayer : MonoBehaviour
    {
        public AudioSource introSoundPlayer;
        public EbQuizPageView quizRef;
        public CanvasGroup cg;

        Tweener fadeTween;
        bool introSoundPlayingState;
        public void InitLayer(EbQuizPageView _quizRef)
        {
            introSoundPlayingState = false;
            // A null argument keeps the reference set earlier.
            if (_quizRef) {
                quizRef = _quizRef;   
            }
            
            if(cg == null)
            {
                cg = GetComponent<CanvasGroup>();
            }
        }

        void Start()
        {
       
        }

        public void OnPlayClick()
        {
            HideAndDisable();
        }



        public void ShowLayer()
        {
            gameObject.SetActive(true);
            // Running fades are killed first, so a new fade never competes with an old one.
            cg.DOKill();
            fadeTween = cg.DOFade(1f, 0.2f);
            introSoundPlayingState = false;
        }

        public void HideAndDisable()
        {
            Debug.Log("xxxxxxxxxxxxxxx  : 0 " + quizRef.model.vars.introSoundName);
            cg.DOKill();
            fadeTween = cg.DOFade(0, 0.6f).OnComplete(() =>
            {
                Debug.Log("xxxxxxxxxxxxxxx  : 1");
                // With no intro player or intro name, the quiz begins as soon as the fade ends.
                if (introSoundPlayer && quizRef.model.vars.introSoundName != null)
                {
                    introSoundPlayer.gameObject.SetActive(true);
                    var clip = ElifbaPageManagerScene.instance.assetProvider.LoadContentAsset<AudioClip>(quizRef.model.vars.introSoundName);
                    introSoundPlayer.clip = clip;
                    introSoundPlayer.Play();
                    Debug.Log("xxxxxxxxxxxxxxx  : 2");
                }
                else
                {
                    Debug.Log("xxxxxxxxxxxxxxx  : 3");
                    TriggerBegin();
                }
            });
        }


        public bool IsHidingOrIntroPlaying()
        {
            // An inactive layer reports false, whatever its tween or sound state.
            if (!isActiveAndEnabled)
            {
                return false;
            }

            if (introSoundPlayingState)
            {
                return true;
            }

            if (fadeTween != null)
            {
                if (fadeTween.IsActive() && fadeTween.IsPlaying())
                {
                    return true;
                }
            }
            return false;
        }


        void Update() {
            if (introSoundPlayer)
            {
                // Edge detection: the first frame that sees the sound playing sets the flag; the
                // first frame that sees it stopped clears the flag and begins the quiz exactly
                // once.
                if (introSoundPlayer.isPlaying)
                {
                    if (!introSoundPlayingState)
                    {
                        introSoundPlayingState = true;
                    }
                }
                else
                {
                    if (introSoundPlayingState)
                    {
                        introSoundPlayingState = false;
                        TriggerBegin();
                    }
                }
            }
            
        }

        public void StopAction()
        {
            cg.DOKill();
            if (introSoundPlayer)
            {
                introSoundPlayer.Stop();
                introSoundPlayer.gameObject.SetActive(false); 
            }
            // The intro is stopped and its object deactivated with the flag cleared, so Update
            // never sees a stop edge and the quiz does not begin.
            introSoundPlayingState = false;
        }

        void TriggerBegin()
        {
            // Deactivating the layer makes isActiveAndEnabled false, which lets the quiz page's
            // countdown in Update run.
            gameObject.SetActive(false);
            quizRef.BeginNewQuiz();
        }

        void OnDestroy()
        {
            quizRef = null;
        }
    }
}
