/*
 * The player-controlled basket. A pointer down on it starts dragging, and each frame while
 * dragging the basket moves by how far the pointer moved in world X since the last frame. Eggs
 * report catches through OnEggCatched. An exploding egg calls BeginExplodeState, which disables
 * the egg collider until the exploding component reports completion.
 */
using Assets.Scripts.Common.Utils;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Assets.Scripts.Games.EggCatching.PlayObjects
{
    public class ECBasketComp : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
    {
        public bool isDragging;
        public Camera cam;
        public SpriteRenderer spriteRenderer;

        public Vector2 touchStartPosition;
        public float prevX;
        public float minWordPos;
        public float maxWordPos;
        public Animator animRef;
        public PolygonCollider2D eggCollider;
        public ECBasketExplodingComp explodingComp;
        public bool onExlodingState;

        void Start()
        {
            // This is the right edge of the view in world X; the left edge is taken as its
            // negative.
            var worldEdge = this.cam.ViewportToWorldPoint(Vector3.one).x;

            // 2.46 is used as the basket width, so a view edge of 5 gives a range of -3.77 to
            // 3.77.
            var halfWidth = 2.46f / 2;
            this.minWordPos = -worldEdge + halfWidth;
            this.maxWordPos = worldEdge - halfWidth;

            this.animRef.enabled = false;
            // This must be wired before any explosion so the collider is re-enabled afterwards.
            this.explodingComp.onComplete = OnExlodingComplete;

            this.onExlodingState = false;
        }

        private void Update()
        {
            if (this.isDragging)
            {
                var dragDistance = InputUtils.InputPosition();
                var worldPosition = cam.ScreenToWorldPoint(dragDistance);
                // The clamp applies to the pointer, not the basket; the basket shifts by the
                // clamped pointer's change since the previous frame.
                worldPosition.x = Mathf.Clamp(worldPosition.x, this.minWordPos, this.maxWordPos);

                Vector3 pointerPos = this.transform.position;
                var frameOffsetX = worldPosition.x - this.prevX;
                pointerPos.x += frameOffsetX;
                this.transform.position = pointerPos;
                this.prevX = worldPosition.x;
            }
        }

        void Awake()
        {
            isDragging = false;
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            this.isDragging = true;

            touchStartPosition = cam.ScreenToWorldPoint(eventData.position);
            // Seeding prevX at the touch point keeps the first drag frame from jumping.
            this.prevX = this.touchStartPosition.x;
        }

        public void OnEggCatched(GameObject eggGo)
        {
            Debug.Log("hi "+ eggGo);

            this.animRef.enabled = true;
            // The animator is enabled on the first catch and stays on.
            this.animRef.Play("BasketHit");
            EggCatchingPlayScene.instance.egg_sfx.Play("basketCatch", false);
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            this.isDragging = false;
        }

        void OnExlodingComplete()
        {
            this.onExlodingState = false;
            this.eggCollider.enabled = true;
        }

        public void BeginExplodeState()
        {
            this.onExlodingState = true;
            this.explodingComp.StartAnim();

            EggCatchingPlayScene.instance.egg_sfx.Play("Explode", false);
            // With the collider off, eggs pass the basket until OnExlodingComplete turns it back
            // on.
            this.eggCollider.enabled = false;
        }

    }

}
