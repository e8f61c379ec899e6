/*
 * Moves the character by a speed vector on each MoveAction call. It tries the step, samples four
 * corner points of a shrunken sprite box against the maze, and then keeps or undoes the step. An
 * end pixel on any corner raises onHitEnd. Corners all on path or start either trigger the start
 * once or play a footstep. Anything else restores the old position and may show a hit effect. The
 * character always turns to face the speed direction, and the trail particle size follows the
 * speed.
 */
using Assets.Scripts.Common.Utils;
using Assets.Scripts.Games.Labirent.LabirentModel;
using Assets.Scripts.Mdl.Media.Sound;
using DG.Tweening;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Assets.Scripts.Games.Labirent.PlayObjects
{
    public class LbrCharacterMoveController : LabirentCharacterControllerBase
    {
        private float velCons = .02f;
        Vector3 initialPos;
        Vector2 velocity;
        LabirentMazeView maze
        {
            get
            {
                return LabirentGameScene.instance.maze;
            }
        }

        Vector2 lastObsVector = Vector2.zero;
        void Start()
        {

        }

        /// <summary>
        /// Must run before MoveAction, because it caches the trail's child particle systems that
        /// SetParticleSize iterates. It also records the z kept during moves and zeroes the
        /// particle size.
        /// </summary>
        public override void InitController()
        {
            base.InitController();
            velocity = new Vector2(velCons, velCons);
            initialPos = transform.localPosition;
            trackSubParticles = target.trackParticle.GetComponentsInChildren<ParticleSystem>();
            SetParticleSize(0);
        }
        public void Restart()
        {
        }

        /// <summary>
        /// Tweens to the world point of the given pixel over 3 seconds, keeping the current z.
        /// </summary>
        public void MoveToPixel(Vector2 resPoint)
        {
            var a = LbrCordinateUtils.PixelToWordPoint(new Vector2(resPoint.x, resPoint.y));
            var bnd = target.GetComponent<SpriteRenderer>().bounds.size / 1.46f / 2;
            bnd.y = -bnd.y;
            var fv = (Vector3)a;
            fv.z = this.transform.position.z;
            this.transform.DOMove(fv, 3);

            Debug.Log("a                                                               s : " + fv);
        }

        private void Update()
        {
        }

        ParticleSystem[] trackSubParticles;
        public override void MoveAction(Vector2 speed)
        {
            // This local value shadows the field, so each step is speed × 0.026. For example,
            // speed (10, 0) moves 0.26 local units on x.
            var velCons = .026f;
            var currPos = transform.localPosition;
            var prePos = currPos;
            var lastX = speed.x * velCons;
            var lastY = speed.y * velCons;
            currPos += new Vector3(lastX, lastY, 0);
            currPos.z = initialPos.z;
           var boundSize= GetBounds();
            transform.localPosition = currPos;
            // The corners are checked at the world position after the tentative move.
            var resPointList = CheckCharacterPixels(this.transform.position, boundSize);
            var magnitude = speed.magnitude;
            var isEnd = LabirentGameScene.instance.isGameEnd;
            var normSpeed = speed.normalized;
            // A zero speed normalizes to zero and Atan2(0, 0) is 0, so the character then faces
            // +x.
            var angle = Mathf.Atan2(normSpeed.y, normSpeed.x) * Mathf.Rad2Deg;
            Quaternion tarRot = Quaternion.Euler(0, 0, angle);
            if (!isEnd)
            {
                // End takes priority, even if another corner is on a wall in the same step.
                if (resPointList.Where(x => x == PixelCheckRes.End).ToList().Count > 0)
                {
                    sfx.PlayRandom(EffectNames.Buldu.ToString());
                    onHitEnd.Invoke();
                }
                else if (resPointList.All(x => x == PixelCheckRes.Start || x == PixelCheckRes.Path))
                {
                    if (!isStarted && resPointList.Where(x => x == PixelCheckRes.Start).ToList().Count > 0)
                    {
                        isStarted = true;
                        sfx.Play("Update0");
                        maze.FillStartSign();
                        onHitStart.Invoke();
                    }
                    else if (!sfx.IsPlaying())
                    {
                        var volume = Mathf.Clamp(magnitude, 0, 1);
                        sfx.Play("Footstep_Gravel_3", (float)volume);
                    }
                }
                else
                {
                    // The move is undone when any corner lies off the path and start, and none on
                    // the end.
                    transform.localPosition = prePos;
                    currPos = prePos;
                    // This is the last corner rejected by maze.CheckPixel during this call's
                    // corner checks, in the order top-left, bottom-left, bottom-right, top-right.
                    var lastObsVec = new Vector2(maze.lastObstaclePoint.x, maze.lastObstaclePoint.y);
                    // The effect, sound and onHitWall fire only when the obstacle point is more
                    // than 5 pixels from the previous one, so rubbing the same spot stays quiet.
                    if ((lastObsVector - lastObsVec).magnitude > 5)
                    {
                        var obsPos = LbrCordinateUtils.PixelToWordPoint(lastObsVec);
                        var part = Instantiate(target.hitParticle, LabirentGameScene.instance.transform.parent, false);
                        part.transform.position = (Vector3)obsPos;
                        lastObsVector = lastObsVec;
                        sfx.Play("Explosion_04");
                        onHitWall.Invoke();
                    }
                }
            }
            // The rotation is applied even after the game ends or when the move was undone.
            target.transform.rotation = tarRot;

            // The particle start size is a quarter of the speed magnitude, and 0 when the
            // character is still.
            var particleSpeedMagnitute = magnitude * .25f;
            print(speed.x + " : " + speed.y);
            Debug.Log("magnitute  : " + particleSpeedMagnitute);
            SetParticleSize(particleSpeedMagnitute);
        }

        private void SetParticleSize(float speedMagnitute)
        {

            foreach (var item in trackSubParticles)
            {
                var m = item.main;
                m.startSizeMultiplier = speedMagnitute;
            }
        }

        /// <summary>
        /// Converts the position to pixel space and offsets it by ±bound on each axis. It returns
        /// four results in the order top-left, bottom-left, bottom-right, top-right.
        /// </summary>
        internal List<PixelCheckRes> CheckCharacterPixels(Vector3 pos, Vector3 bound)
        {
            var pixelSpace = LbrCordinateUtils.GetWordToPixelPosition(pos);
            var left = pixelSpace + new Vector2(-bound.x, +bound.y);
            var rottLeft = pixelSpace + new Vector2(-bound.x, -bound.y);
            var right = pixelSpace + new Vector2(bound.x, +bound.y);
            var rightBottom = pixelSpace + new Vector2(bound.x, -bound.y);

            var pointSt = new List<Vector2>();
            pointSt.Add(left);
            pointSt.Add(rottLeft);
            pointSt.Add(rightBottom);
            pointSt.Add(right);

            var hayirString = new List<PixelCheckRes>();
            foreach (var item in pointSt)
            {
                var hayir = maze.CheckPathColor(item);
                hayirString.Add(hayir);
            }
            return hayirString;
        }

        /// <summary>
        /// Half the sprite size after dividing by 1.46. For example, a sprite 1.46 units wide gives
        /// 0.5.
        /// </summary>
        public Vector3 GetBounds()
        {
            var bnd = target.GetComponent<SpriteRenderer>().bounds.size / 1.46f / 2;
            return bnd;
        }
    }
}
