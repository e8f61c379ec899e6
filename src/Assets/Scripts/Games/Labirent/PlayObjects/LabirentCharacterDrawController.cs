/*
 * Lets the player drag the maze character with a pointer, moving it along a pixel-sampled straight
 * line. Each drag event walks from the character's current pixel position to the pointer's pixel
 * position and classifies every sample through the maze view. Path samples are buffered in red and
 * painted onto the cover texture, and a start sample fills the start region once. An end sample
 * raises onHitEnd. Any other pixel cancels the whole step. The dragging flag is set by OnBeginDrag
 * and cleared by OnEndDrag, and it gates DrawLine, while the drag view receives the same begin,
 * drag and end events for its visual effect.
 */
using Assets.Scripts.Common.Utils;
using Assets.Scripts.Games.Labirent.LabirentModel;
using Assets.Scripts.Mdl.Media.Sound;
using DG.Tweening;
using FENBETO.PixelWorks;
using System;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Assets.Scripts.Games.Labirent.PlayObjects
{
    public class LabirentCharacterDrawController : LabirentCharacterControllerBase, IBeginDragHandler, IEndDragHandler, IDragHandler
    {
        Vector3 prevPos;
        Vector2 lastObsVector;
        Vector3 _startPosition;
        Vector3 _offsetToMouse;
        float _zDistanceToCamera;
        bool dragging;
        Camera cam
        {
            get
            {
                return LabirentGameScene.instance.cam;
            }
        }
        LabirentMazeView maze
        {
            get
            {
                return LabirentGameScene.instance.maze;
            }
        }
        public LabirentDrawDragView dragView;

        /// <summary>
        /// After the base setup, the target's track particle is stopped and hidden.
        /// </summary>
        public override void InitController()
        {
            base.InitController();
            target.trackParticle.Stop();
            target.trackParticle.gameObject.SetActive(false);
        }
        public void OnBeginDrag(PointerEventData eventData)
        {
            if (LabirentGameScene.instance.isGameEnd)
                return;

            dragging = true;
            sfx.Play("Dogru2");


            _startPosition = this.transform.position;
            // This depth lets ScreenToWorldPoint project the pointer onto the character's own z
            // plane.
            _zDistanceToCamera = Mathf.Abs(_startPosition.z - cam.transform.position.z);
            dragView.OnBeginDrag(eventData);
            _offsetToMouse = _startPosition - cam.ScreenToWorldPoint(new Vector3(eventData.position.x, eventData.position.y, _zDistanceToCamera));
            // The grab offset is computed and then zeroed, so the character is placed directly
            // under the pointer rather than keeping where it was grabbed.
            _offsetToMouse = Vector3.zero;

        }

        /// <summary>
        /// Converts a pixel coordinate to world space and tweens there over 3 seconds, keeping the
        /// current z.
        /// </summary>
        public void MoveToPixel(Vector2 resPoint)
        {
            Vector3 a = LbrCordinateUtils.PixelToWordPoint(new Vector2(resPoint.x, resPoint.y));
            a.z = this.transform.position.z;
            this.transform.DOMove(a, 3);

            Debug.Log("a                                                               s : " + a);
        }

        /// <summary>
        /// Holds the time of the last wall feedback, so wall hits are reported at most once every
        /// 0.8 seconds.
        /// </summary>
        float lastHitTime;
        public void OnDrag(PointerEventData eventData)
        {
            // Multi-touch gestures are ignored so a second finger cannot move the character.
            if (Input.touchCount > 1)
                return;

            if (LabirentGameScene.instance.isGameEnd)
                return;

            dragView.OnDrag(eventData);

            DrawLine();
        }

        private void DrawLine()
        {
            // A drag that began after the game ended never set dragging, so it does nothing here.
            if (!dragging)
                return;
            var roughPos = InputUtils.InputPosition();
            Vector3 circlePos = new Vector3(roughPos.x, roughPos.y, _zDistanceToCamera);
            var xx = cam.ScreenToWorldPoint(circlePos);
            xx = xx + _offsetToMouse;


            var newPixPos = LbrCordinateUtils.GetWordToPixelPosition(this.transform.position);
            var endPosition = LbrCordinateUtils.GetWordToPixelPosition(xx);
            float dX = endPosition.x - newPixPos.x;
            float dY = endPosition.y - newPixPos.y;
            // The pixel distance, rounded up, is the number of steps. For example, from (100,100)
            // to (103,104) the distance is 5, so each step adds (0.6, 0.8) and samples k = 0..5
            // are checked.
            int rdV = (int)Math.Ceiling((Vector2.Distance(newPixPos, endPosition)));
            // When the pointer sits on the character's own pixel, nothing is painted and the
            // character does not move.
            if (rdV == 0)
                return;



            float ratioToTarget = dY / (float)rdV;
            float ratioToTargetX = dX / (float)rdV;
            Vector3 loopDelta = new Vector3();
            int i = 0;
            var buffer = new PwPixelBuffer();
            var foundAny = false;
            // The loop is inclusive, so both the current pixel and the target pixel are sampled,
            // each truncated to integer coordinates.
            for (int k = 0; k <= rdV; k++)
            {
                loopDelta.x = newPixPos.x + k * ratioToTargetX;
                loopDelta.y = newPixPos.y + k * ratioToTarget;
                PixelCheckRes checkRes = maze.IsWalidPixel((int)loopDelta.x, (int)loopDelta.y);
                if (checkRes == PixelCheckRes.Path)
                {
                    buffer.Add(new PwColorPoint(Color.red, (int)loopDelta.x, (int)loopDelta.y));
                }
                else if (checkRes == PixelCheckRes.Start)
                {
                    // The start effects and onHitStart fire only the first time the start is
                    // touched, while isStarted is still false.
                    if (!isStarted)
                    {
                        isStarted = true;
                        sfx.Play("ClipsAccept1");
                        maze.FillStartSign();
                        onHitStart.Invoke();
                    }
                }
                else if (checkRes == PixelCheckRes.End)
                {
                    if (!LabirentGameScene.instance.isGameEnd)
                    {
                        sfx.PlayRandom(EffectNames.Buldu.ToString());
                        onHitEnd.Invoke();
                    }
                }
                else
                {
                    // A wall or unknown pixel ends the step here: the buffered path pixels are not
                    // painted and the position is not changed.
                    foundAny = true;

                    if (isStarted)
                    {
                        float time = Time.time;
                        // Throttles wall feedback: a hit within 0.8 s of the previous one is
                        // silent, and hits before the start is reached are never reported.
                        if (time - lastHitTime > .8f)
                        {
                            lastHitTime = time;
                            onHitWall.Invoke();
                            sfx.Play("DistClickBlocked1");
                        }
                    }
                    return;
                }



                i++;
            }

            if (foundAny)
            {
                if (rdV != 0)
                {
                    var dd = xx - this.transform.position;
                    var x = (float)i / rdV;
                    xx = this.transform.position + (dd * x);
                }
            }

            // Only a fully clear line reaches this point. Its path pixels are painted onto the
            // cover, then the character jumps to the pointer's world position.
            maze.SetPixelBuffer(buffer);
            this.transform.position = xx;


        }

        public void Reset()
        {
        }

        private void Update()
        {
        }
        public void OnEndDrag(PointerEventData eventData)
        {
            // Clearing dragging stops DrawLine from reacting to any later drag events until a new
            // drag begins.
            dragging = false;
            dragView.OnEndDrag(eventData);
            _offsetToMouse = Vector3.zero;
        }
    }
}
