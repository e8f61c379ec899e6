/*
 * Represents one numbered dot of a connect-the-dots puzzle and reports pointer presses, releases
 * and entries to its owner. InitView must run first: it places the dot at the model's coordinates,
 * labels it, disables it and creates a new pointerEvent, so listeners must be added after that
 * call. A controller then moves the dot through its states: SetAsStartPoint or HintAction shows
 * the shared pointer sign beside it, and FoundAction stops the pulse, fades the dot and hides the
 * sign.
 */
using Assets.Scripts.Common.Events;
using CommonUnityEvents = Assets.Scripts.Common.Events.CommonUnityEvents;
using Assets.Scripts.Games.NoktaBirlestirme.NBModel;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
namespace Assets.Scripts.Games.NoktaBirlestirme
{
    public class NBPointView : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerEnterHandler
    {
        public enum NBPointViewState
        {
            FoundStart,
            WaitingFoundStart,
            FoundEnd,
            Disable
        }
        public Text label;
        public Image img;
        public NBPoint point;
        private RectTransform rectTr;
        private Sequence colorSequence;
        public NBPointViewState state;
        private NBPointerSignView sign;
        public NBPointerEvent pointerEvent;

        [System.Serializable]
        public class NBPointerEvent : UnityEvent<NBPointView, CommonUnityEvents.PointerEventType> { }
        public void InitView(NBPoint pointDm)
        {
            this.point = pointDm;
            rectTr = this.transform as RectTransform;
            rectTr.anchoredPosition = new Vector2(pointDm.x, pointDm.y);
            // Labels are one-based, so a point with pinIndex 0 shows 1.
            this.label.text = (pointDm.pinIndex + 1) + "";
            this.state = NBPointViewState.Disable;

            this.pointerEvent = new NBPointerEvent();

        }

        /// <summary>
        /// Square hit test in anchored-position space, using half the width as the half-size on
        /// both axes, with inclusive edges. A dot at (100, 50) with width 40 accepts x from 80 to
        /// 120 and y from 30 to 70. Needs rectTr from InitView.
        /// </summary>
        public bool ContainsPoint(float px, float py)
        {
            float radius = rectTr.sizeDelta.x / 2f;
            float float_left = rectTr.anchoredPosition.x - radius;
            float float_right = rectTr.anchoredPosition.x + radius;
            float float_top = rectTr.anchoredPosition.y - radius;
            float float_bottom = rectTr.anchoredPosition.y + radius;

            if (px < float_left || px > float_right)
            {
                return false;
            }
            if (py < float_top || py > float_bottom)
            {
                return false;
            }
            return true;
        }


        // Start is called before the first frame update
        void Awake()
        {

        }
        private void Start()
        {
          

        }

        public void OnPointerDown(PointerEventData eventData)
        {
            if (this.state == NBPointViewState.Disable)
            {
                // Pressing a disabled dot gives a short scale shake as feedback; the event below
                // is raised either way.
                this.transform.DOShakeScale(0.4f, 0.3f, 1, 40, true);
            }
            pointerEvent.Invoke(this, CommonUnityEvents.PointerEventType.Down);
        }
        public void OnPointerUp(PointerEventData eventData)
        {
            pointerEvent.Invoke(this, CommonUnityEvents.PointerEventType.Up);    
        }

        internal void BeginWaitingAction()
        {
            this.state = NBPointViewState.WaitingFoundStart;
        }

        internal void SetAsStartPoint()
        {
            
            // The sign is looked up among the parent's children, so it is shared by the dots under
            // the same parent.
            sign = transform.parent.GetComponentInChildren<NBPointerSignView>();
            sign.ShowPointer(this);
            colorSequence = DOTween.Sequence();
            Color newColor;
            ColorUtility.TryParseHtmlString("#BA6161", out newColor);
            newColor.a = 0.5f;
            colorSequence.Append(img.DOColor(newColor, 1.7f));
            colorSequence.Append(img.DOColor(Color.white, 1.7f));
            // Each loop fades to the half-transparent tint and back to white over 3.4 seconds, so
            // 100 loops pulse for about 340 seconds.
            colorSequence.SetLoops(100);
        }

        internal void HintAction()
        {
            // A cached sign means it is already showing for this dot, so repeated hints do not
            // restart its motion.
            if (!sign)
            {
                sign = transform.parent.GetComponentInChildren<NBPointerSignView>();
                sign.ShowPointer(this);
            }
        }

        public void OnPointerEnter(PointerEventData eventData)
        {
           
            pointerEvent.Invoke(this, CommonUnityEvents.PointerEventType.Enter);
        }

        public void FoundAction()
        {
            this.state = NBPointViewState.FoundStart;
            if (colorSequence != null)
            {
                // Killing with completion moves the image to the sequence's end value, white,
                // instead of leaving it mid-fade.
                colorSequence.Kill(true);
                colorSequence = null;
            }
            Color newColor = Color.white;
            newColor.a = 0.3f;
            this.GetComponent<CanvasGroup>().DOFade(0.7f, 1);
            if (sign)
            {
                sign.HidePointer();
                sign = null;
            }
        }
    }
}
