/*
 * Plays a named sound effect whenever the button is clicked, using the Button on the same
 * GameObject if none is assigned. When no effect player is set, one is fetched on the first click
 * from the scene component manager, set up as an instance in one-shot mode, and then reused.
 */
using Common.Extensions;
using App.EvneMex;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Mdl.Media.Sound
{
    public class ButtonSoundComp : MonoBehaviour
    {
        public string effectName;
        public GmEffectPlayer player;
        public Button button;

        void Start()
        {
            if (button == null)
            {
                button = GetComponent<Button>();
            }
            button.onClick.AddListener(OnClickAction);
        }

        void OnClickAction()
        {
            if (player == null)
            {
                player = SceneMediator.ins.sceneCompManager.GetOrCreateView<GmEffectPlayer>();
                player.InitAsInstance();
                player.playOnaShotFlag = true;
            }
            player.Play(effectName, 1f);
        }
    }
}
