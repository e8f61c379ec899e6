/*
 * Draws one stage's pin dots over the picture and runs the connect-the-dots play. SetContent
 * builds a view per pin and makes the first one wait; the pointer handler and Update follow the
 * drag, and each correct hit goes through CorrectClickAction, which marks the dot found, redraws
 * the trail and moves the waiting dot on. After the last pin a DOTween sequence shrinks the dots,
 * shows the answer image and raises onCompleted. gameRef must be set before play, since Update and
 * the hit logic read and set its gameEnd flag.
 */
using System.Collections.Generic;
using System.Linq;
using App.EvneMex;
using App.Dm;
using Assets.Scripts.Common;
using Assets.Scripts.Common.Events;
using CommonUnityEvents = Assets.Scripts.Common.Events.CommonUnityEvents;
using Assets.Scripts.Common.Utils.Display;
using Assets.Scripts.Games.NoktaBirlestirme.NBModel;
using Assets.Scripts.Mdl.Media.Sound;
using Assets.Scripts.Mdl.Reward;
using DG.Tweening;
using DG.Tweening.Core;
using UnityEngine.Events;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Games.NoktaBirlestirme
{
    public class NoktaBirlestirmeDrawer : MonoBehaviour
    {
        public Image img;
        public Image backImage;

        /// <summary>
        /// Pin views in pin order; the position in this list is the order the player must follow.
        /// </summary>
        public List<NBPointView> viewList;
        public NBPointView pointViewPrefab;
        public Transform pointsParent;
        private RectTransform rectTr;
        /// <summary>
        /// True only off Android and iOS with a mouse present; picks mouse or touch handling in
        /// Update.
        /// </summary>
        private bool canUseMouse = false;
        public UnityEvent onCorrectClick;
        public UnityEvent onWrongClick;
        public UnityEvent onCompleted;
        /// <summary>
        /// Rubber-band line from the current dot to the pointer while dragging.
        /// </summary>
        public UnityEngine.UI.Extensions.UILineRenderer connector;
        /// <summary>
        /// Trail through the stage points already connected.
        /// </summary>
        public UnityEngine.UI.Extensions.UILineRenderer lineRenderer;
        /// <summary>
        /// The dot the player must reach next.
        /// </summary>
        private NBPointView waitingPointView;
        /// <summary>
        /// The last dot reached; null until the first pin is pressed, which keeps the connector
        /// hidden.
        /// </summary>
        private NBPointView currentPointView;
        private NoktaBirlestirmeStageDm stageDm;
        private Sprite answerSprite;
        internal NoktaBirlestirmePlayScene gameRef;
        public Camera cam;
        private bool isTouching;
        private bool isDragging;
        /// <summary>
        /// Last screen position of the drag, mapped into the rect each frame for the connector.
        /// </summary>
        private Vector3 endScreenPos;
        /// <summary>
        /// Finish animation, kept so SetContent can kill it when a new stage starts.
        /// </summary>
        private Sequence tweenSeq;
        protected GmEffectPlayer sfx => GmEffectPlayer.ins;
        protected RewardService rs => RewardService.ins;

        private void Awake()
        {
            // The events are made on load, so the listeners the scene adds before Start stay.
            onCorrectClick = new UnityEvent();
            onWrongClick = new UnityEvent();
            onCompleted = new UnityEvent();
        }

        void Start()
        {
            canUseMouse = Application.platform != RuntimePlatform.Android &&
                                   Application.platform != RuntimePlatform.IPhonePlayer && Input.mousePresent;
            rectTr = transform as RectTransform;
            // A single zero point gives both renderers a valid array before any content is set.
            var zeroPoints = new Vector2[] { Vector2.zero };
            connector.Points = zeroPoints;
            lineRenderer.Points = zeroPoints;
            FitInParent();
        }

        /// <summary>
        /// Scales uniformly so the whole rect fits inside its parent: an 800×600 rect in a 400×600
        /// parent gives ratios 0.5 and 1, so scale 0.5.
        /// </summary>
        private void FitInParent()
        {
            RectTransform rt = transform as RectTransform;
            var widthOwn = rt.rect.size.x;

            var heightOwn = rt.rect.size.y;
            RectTransform parentRt = rt.parent as RectTransform;
            var parentWidth = parentRt.rect.size.x;
            var parentHeight = parentRt.rect.size.y;
            float ratioW = parentWidth / widthOwn;
            float ratioH = parentHeight / heightOwn;

            float scaleToSet = Mathf.Min(ratioW, ratioH);
            rt.localScale = new Vector3(scaleToSet, scaleToSet, scaleToSet);
        }

        private void OnZoomerTab(Vector2 arg0)
        {
            Vector2 currentPos = Vector2.zero;
            // Tests the position found by multiplying the rect size by its pivot against the
            // waiting dot; a hit counts as correct, a miss raises onWrongClick.
            var X = currentPos.x + rectTr.rect.size.x * rectTr.pivot.x;
            var Y = currentPos.y + rectTr.rect.size.y * rectTr.pivot.y;
            if (waitingPointView.ContainsPoint(X, Y))
            {
                Debug.Log("ahanda buldu ya la");
                CorrectClickAction();
            }
            else
            {
                Debug.Log("beklenen seye basamadı");
                onWrongClick.Invoke();
            }
        }

        void CorrectClickAction()
        {
            // Guards against hits that arrive while the finish animation runs.
            if (gameRef.gameEnd) return;
            // Marked before the event fires, so listeners that read the completed ratio already
            // count this dot.
            waitingPointView.point.found = true;
            onCorrectClick.Invoke();
            var viewIndex = viewList.IndexOf(waitingPointView);
            // Index of the next pin; reaching the list count means the last pin was just hit.
            viewIndex++;
            if (viewIndex >= viewList.Count)
            {
                // Set before the animation so Update and further hits stop reacting while it
                // plays.
                gameRef.gameEnd = true;
                sfx.Play("positive_action_tone_002_25061");
                // Closes the outline back to the first point.
                UpdateLinePoints(true);
                tweenSeq = DOTween.Sequence();
                // Waits 0.7 s so the closed outline is seen before the dots shrink one by one in
                // pin order.
                tweenSeq.AppendInterval(0.7f);
                for (int i = 0; i < viewList.Count; i++)
                {
                    var pointViw = viewList[i];
                    tweenSeq.Append(pointViw.transform.DOScale(0, 0.5f));
                    if (i != viewList.Count - 1)
                        tweenSeq.AppendInterval(-0.4f);
                }

                tweenSeq.AppendCallback(() =>
                {
                    ShowResultImage();
                    
                    lineRenderer.gameObject.SetActive(false);
                    gameRef.particleLayer.PlayFireworkEffect("firework");
                });
                // Holds 2.7 s after the answer image and fireworks appear before raising
                // onCompleted, which the scene uses to show the score.
                tweenSeq.AppendInterval(2.7f);
                tweenSeq.OnComplete(() =>
                {
                    onCompleted.Invoke();
                });

                return;
            }

            sfx.Play("collect_point_002_24874");
            // Runs before waitingPointView moves on, because UpdateLinePoints draws up to the dot
            // just reached.
            UpdateLinePoints(false);
            // Order matters: the old current dot is closed, the reached dot becomes current, then
            // the next pin starts waiting.
            if (currentPointView)
                currentPointView.state = NBPointView.NBPointViewState.FoundEnd;
            if (waitingPointView)
                waitingPointView.FoundAction();
            currentPointView = waitingPointView;
            waitingPointView = viewList[viewIndex];
            waitingPointView.BeginWaitingAction();
            waitingPointView.BeginWaitingAction();
        }


        /// <summary>
        /// Forwards to the waiting dot; the scene applies the time cost.
        /// </summary>
        public void HintAction()
        {
            if (waitingPointView)
                waitingPointView.HintAction();
        }

        private void ShowResultImage()
        {
            backImage.sprite = answerSprite;
            backImage.gameObject.SetActive(true);
            backImage.GetComponent<CanvasGroup>().DOFade(1, 1);
        }

        void Update()
        {
            // The connector follows the pointer only while a drag is active after the first dot is
            // reached; in every other case its points are cleared each frame.
            if (gameRef && !gameRef.gameEnd)
            {
                if (currentPointView != null && waitingPointView != null)
                {
                    if (canUseMouse)
                    {
                        UpdateWithMouse();
                    }
                    else
                    {
                        UpdateWithTouch();
                    }

                    if (isTouching)
                    {
                        Vector2 start = (currentPointView.transform as RectTransform).anchoredPosition;
                        Vector2 cur;
                        if (RectTransformUtility.ScreenPointToLocalPointInRectangle((RectTransform) rectTr,
                            endScreenPos, cam, out cur))
                        {
                            // Adds half the rect size, moving the origin from a centred pivot to
                            // the lower-left corner so it lines up with the dot positions.
                            cur += rectTr.sizeDelta * 0.5f;
                            connector.Points = new[] {start, cur};
                        }
                    }
                    else
                    {
                        connector.Points = null;
                    }
                }
                else
                {
                    connector.Points = null;
                }
            }
            else
            {
                connector.Points = null;
            }
        }
        /// <summary>
        /// Reads only single-finger touches, so multi-touch leaves the state unchanged; the end
        /// position changes only on Moved, so a touch that never moves keeps the previous drag
        /// position.
        /// </summary>
        void UpdateWithTouch()
        {
            if (Input.touches.Length == 1)
            {
                Touch t = Input.touches[0];
                switch (t.phase)
                {
                    case TouchPhase.Began:
                        isTouching = true;
                        break;
                    case TouchPhase.Moved:
                        endScreenPos = t.position;
                        break;
                    case TouchPhase.Ended:
                        isTouching = false;
                        break;
                }
            }
        }

        /// <summary>
        /// Press starts a drag, holding the button updates the end position, and release ends the
        /// drag.
        /// </summary>
        void UpdateWithMouse()
        {
            if (Input.GetMouseButtonDown(0))
            {
                isTouching = true;
            }

            if (Input.GetMouseButton(0) && isTouching)
            {
                isDragging = true;
                endScreenPos = Input.mousePosition;
            }

            if (Input.GetMouseButtonUp(0) && isTouching)
            {
                isTouching = false;
                isDragging = false;
            }
        }

        /// <summary>
        /// Builds the trail from stageDm.points index 0 up to the waiting dot's point index, so
        /// non-pin points between pins are drawn too. While playing it appends three points along
        /// the last segment at 0, 1/3 and 2/3 of its length: for (0,0) to (30,0) it adds (0,0),
        /// (10,0) and (20,0). When addClosing is true it appends the first point instead, closing
        /// the outline.
        /// </summary>
        private void UpdateLinePoints(bool addClosing)
        {
            var endIndex = waitingPointView.point.index;
            // While the first pin is waiting there is no segment yet, so the trail is hidden.
            if (waitingPointView.point.pinIndex < 1)
            {
                lineRenderer.gameObject.SetActive(false);
                return;
            }

            lineRenderer.gameObject.SetActive(true);
            var _points = stageDm.points;
            int count = endIndex;
            List<Vector2> vector2List = new List<Vector2>();
            for (int j = 0; j <= count; ++j)
            {
                var nbPoint = _points[j];
                vector2List.Add(new Vector2(nbPoint.x, nbPoint.y));
            }

            var firstPoint = vector2List.First();
            if (!addClosing)
            {
                var lastPoint = vector2List[vector2List.Count - 1];
                // At least two entries exist here, since a pin with pinIndex 1 or more has a point
                // index of at least 1.
                var secLastPointt = vector2List[vector2List.Count - 2];
                var segmentsCount = 3;
                var dif = (lastPoint - secLastPointt);
                for (int i = 0; i < segmentsCount; i++)
                {
                    var newPoint = (secLastPointt + dif * ((float) i / segmentsCount));
                    vector2List.Add(newPoint);
                }
            }
            else
            {
                vector2List.Add(firstPoint);
            }

            lineRenderer.Points = vector2List.ToArray();
        }

        /// <summary>
        /// Resets the drawer for a stage: hides the answer image and trail, removes old views,
        /// stops a running finish animation, then creates one view per pin in pin order.
        /// </summary>
        public void SetContent(Sprite sprite, Sprite answerSprite, NoktaBirlestirmeStageDm stageDm)
        {
            this.stageDm = stageDm;
            this.answerSprite = answerSprite;
            backImage.sprite = null;
            backImage.gameObject.SetActive(false);
            lineRenderer.gameObject.SetActive(false);
            backImage.GetComponent<CanvasGroup>().alpha = 0;
            ClearPoints();

            // Killing the old sequence stops its callbacks from showing the previous answer or
            // raising onCompleted over the new stage.
            if (tweenSeq != null)
            {
                tweenSeq.Kill();
                tweenSeq = null;
            }

            pointsParent = transform.Find("partsHolder");
            viewList = new List<NBPointView>();
            img.sprite = sprite;
            var _points = stageDm.GetPinPoints();
            var index = 0;
            foreach (var point in _points)
            {
                //point drawing
                var viewPoint = Instantiate(pointViewPrefab, pointsParent, false);
                viewPoint.gameObject.SetActive(true);
                viewList.Add(viewPoint);
                viewPoint.InitView(point);
                viewPoint.pointerEvent.AddListener(PointViewPointerEventHandler);
                index++;
            }

            // Hides the template after cloning; each clone was activated on its own.
            pointViewPrefab.gameObject.SetActive(false);
            // First throws when the stage has no pins.
            waitingPointView = viewList.First();
            waitingPointView.BeginWaitingAction();
            waitingPointView.SetAsStartPoint();
            var zeroPoints = new Vector2[] {Vector2.zero};
            connector.Points = zeroPoints;
            lineRenderer.Points = zeroPoints;
            lineRenderer.SetAllDirty();
        }

        /// <summary>
        /// Pressing the first pin starts play: it becomes current and viewList[1] starts waiting,
        /// so a stage needs at least two pins. After that, entering the waiting dot during a drag,
        /// or pressing it, counts as a correct hit; other events do nothing.
        /// </summary>
        private void PointViewPointerEventHandler(NBPointView target, CommonUnityEvents.PointerEventType eventType)
        {
            if (!currentPointView && eventType == CommonUnityEvents.PointerEventType.Down &&
                target.point.pinIndex == 0)
            {
                currentPointView = target;
                waitingPointView = viewList[1];
                target.FoundAction();
                waitingPointView.BeginWaitingAction();
                Debug.Log("ilk dokunusu yaptı");
                return;
            }

            if (eventType == CommonUnityEvents.PointerEventType.Up &&
                target.state == NBPointView.NBPointViewState.Disable && currentPointView == null)
            {
                return;
            }

            if (isTouching && eventType == CommonUnityEvents.PointerEventType.Enter)
            {
                Debug.Log("enter yapıkdı");
                if (target.state == NBPointView.NBPointViewState.WaitingFoundStart &&
                    currentPointView != null && waitingPointView != null)
                {
                    Debug.Log("ikinci dokunusu yaptı");
                    CorrectClickAction();
                }
            }
            else if (eventType == CommonUnityEvents.PointerEventType.Down &&
                     target.state == NBPointView.NBPointViewState.WaitingFoundStart &&
                     currentPointView != null && waitingPointView != null)
            {
                CorrectClickAction();
            }
        }

        /// <summary>
        /// Draws every stage point in order, closes back to the first, then adds one more point one
        /// unit down and left of it.
        /// </summary>
        private void DrawAllPoints()
        {
            var _points = stageDm.points;
            var count = _points.Count;
            List<Vector2> vector2List = new List<Vector2>();
            for (int j = 0; j < count; ++j)
            {
                var nbPoint = _points[j];
                vector2List.Add(new Vector2(nbPoint.x, nbPoint.y));
            }

            var firstPoint = vector2List.First();
            vector2List.Add(firstPoint);
            Vector2 lastRestartPoint = new Vector2(firstPoint.x - 1, firstPoint.y - 1);
            vector2List.Add(lastRestartPoint);
            lineRenderer.Points = vector2List.ToArray();
        }

        /// <summary>
        /// Clears the trail and destroys the pin views before new ones are made.
        /// </summary>
        void ClearPoints()
        {
            lineRenderer.Points = null;
            ViewListUtils.ClearViewList<NBPointView>(viewList);
        }
    }
}
