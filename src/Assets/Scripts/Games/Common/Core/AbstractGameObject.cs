/*
 * Base MonoBehaviour for game objects. It provides overridable empty Awake, Start and Update hooks
 * and shortcuts to the shared GmEffectPlayer and RewardService instances.
 */
using Assets.Scripts.Mdl.Media.Sound;
using Assets.Scripts.Mdl.Reward;
using UnityEngine;

namespace Assets.Scripts.Games.Common.Core
{
    public class AbstractGameObject : MonoBehaviour
    {
        protected virtual void Awake()
        {
        }

        protected virtual void Start()
        {
        }

        protected virtual void Update()
        {
        }

        protected GmEffectPlayer sfx => GmEffectPlayer.ins;

        protected RewardService rs => RewardService.ins;
    }
}
