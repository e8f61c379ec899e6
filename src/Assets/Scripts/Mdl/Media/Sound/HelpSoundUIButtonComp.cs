/*
 * Plays a help hint when the pointer rests on a UI element. Entering starts a 0.7 second timer and
 * restarts it if one is running. If the pointer is still over the element when the timer ends, the
 * hint for soundKey plays at once. Leaving cancels this timer and any delayed hint waiting in
 * HelpSoundPlayer.
 */
using System.Collections;
using App.Dm;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Assets.Scripts.Mdl.Media.Sound
{
    public class HelpSoundUIButtonComp :
        MonoBehaviour,
        IPointerEnterHandler,
        IPointerExitHandler
    {
        public string soundKey;
        
        /// <summary>
        /// Checked again after the wait, so a quick pass over the button plays nothing.
        /// </summary>
        private bool _isHover = false;
        
        public void OnPointerEnter(PointerEventData eventData)
        {
            _isHover = true;
            // Stops any earlier timer, so re-entering restarts the full 0.7 seconds.
            if (_delayedCallCor != null)
            {
                StopCoroutine(_delayedCallCor);
                _delayedCallCor = null;
            }

            _delayedCallCor = StartCoroutine(CheckAndFire());

        }

        IEnumerator CheckAndFire(){
            yield return new WaitForSeconds(0.7f);
            if(_isHover){
                Debug.Log($"{soundKey} button is hover : 1");
                Media.Sound.HelpSoundPlayer.Play(soundKey , 0);
            }
        }
     
        public void OnPointerExit(PointerEventData eventData)
        {
            _isHover = false;
            if (_delayedCallCor != null)
            {
                StopCoroutine(_delayedCallCor);
                _delayedCallCor = null;
            }
            // Also cancels a delayed hint scheduled in the player, not just this button's timer.
            HelpSoundPlayer.KillWaitingAct();

        }


        /// <summary>
        /// The running hover timer, or null when none is running.
        /// </summary>
        private Coroutine _delayedCallCor = null;

    }
}
