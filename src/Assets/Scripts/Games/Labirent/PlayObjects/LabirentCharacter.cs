/*
 * Chooses how the player's piece responds to input and forwards moves to that choice.
 * InitCharacter hides one child sprite, assigns the draw or move controller returned by
 * GetOrCreate according to LabirentGameScene.onDrawMode and links it back to this object.
 * MoveAction needs InitCharacter to have run first, because currController is set there.
 */
using Assets.Scripts.Common.Extensions.GameObjectExt;
using Assets.Scripts.Games.Common;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;

namespace Assets.Scripts.Games.Labirent.PlayObjects
{
    public class LabirentCharacter : MonoBehaviour
    {
        public ParticleSystem trackParticle, hitParticle;

        public LabirentCharacterControllerBase currController;
        void Start()
        {

        }
        void Awake()
        {

        }

        public void InitCharacter()
        {
            if (LabirentGameScene.onDrawMode)
            {
                transform.Find("moveSprite").gameObject.SetActive(false);
                currController = gameObject.GetOrCreate<LabirentCharacterDrawController>();
            }
            else
            {
                transform.Find("drawSprite").gameObject.SetActive(false);
                currController = gameObject.GetOrCreate<LbrCharacterMoveController>();
            }
            currController.target = this;
        }

        public void MoveAction(Vector2 speed)
        {
            currController.MoveAction(speed);
        }
    }

}
