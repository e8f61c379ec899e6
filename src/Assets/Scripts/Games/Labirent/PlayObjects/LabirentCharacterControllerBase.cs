using Assets.Scripts.Mdl.Media.Sound;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;

namespace Assets.Scripts.Games.Labirent.PlayObjects
{
    /// <summary>
    /// Base for the character controllers: holds the wall, start and end events that the game scene
    /// subscribes to, the stage model and the started flag. InitController reads the static
    /// stageData, so it must run after LabirentGameScene assigns it, and tweens the character to
    /// the stage start point. MoveAction does nothing here and is meant to be overridden.
    /// </summary>
    public class LabirentCharacterControllerBase : MonoBehaviour
    {
        public UnityEvent onHitWall;
        public UnityEvent onHitStart;
        public UnityEvent onHitEnd;
        protected GmEffectPlayer sfx { get { return GmEffectPlayer.ins; } }

        public LabirentCharacter target;
        protected LabirentModel.LabirentStageDm dm;
        public bool isStarted = false;
        /// <summary>
        /// The events are created here, so listeners added before Awake would be lost when these
        /// fields are replaced.
        /// </summary>
        void Awake()
        {
            onHitWall = new UnityEvent();
            onHitEnd = new UnityEvent();
            onHitStart = new UnityEvent();
        }

        public virtual void InitController()
        {
            dm = LabirentGameScene.stageData;
            MoveFlashPoint(new Vector2(dm.startX, dm.startY));
        }


        public virtual void MoveAction(Vector2 speed) { }


        public void MoveFlashPoint(Vector2 resPoint)
        {
            // Start points are stored with y from the image top, hence the As3 conversion.
            var aPos = LbrCordinateUtils.As3PointToWordPoint(new Vector2(resPoint.x, resPoint.y));
            Vector3 offset = target.GetComponent<SpriteRenderer>().bounds.size/LbrCordinateUtils.IMG_SCALE / 2;
            offset.y = -offset.y;
            Vector3 sss = aPos;
            // Keeping the current z means only x and y change; the tween takes 0.6 seconds.
            sss.z = transform.position.z;
            transform.DOMove(sss, .6f);
            print("a                                                               s : " + sss);
        }

        public virtual void Restart()
        {
            isStarted = false;
        }
    }

}
