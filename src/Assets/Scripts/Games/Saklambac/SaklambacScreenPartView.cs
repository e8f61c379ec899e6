/*
 * Represents one findable part on the play image. SetModel gives it a BoxCollider2D sized from the
 * part model, SetTextures adds a masked sprite child, and CheckInBounds turns a world point inside
 * the collider into FoundAction. A first find marks the model and updates the paired sample view;
 * a clone named "copy" then flies off screen while the original is hidden. A repeat find only
 * shakes. SetModel, SetTextures and sampleRef must all be set before FoundAction runs.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace Assets.Scripts.Games.Saklambac
{
    public class SaklambacScreenPartView : MonoBehaviour, IPointerClickHandler, IEventSystemHandler
    {
        public void OnPointerClick(PointerEventData eventData)
        {
        }

        public void FoundAction()
        {
            if (model.found)
            {
                transform.DOShakePosition(1, 0.3f, 3, 40);
                return;
            }
            model.found = true;
            sampleRef.FoundAction();
            Debug.Log(
                "pointer up handler olayı calisti.........................................");

            // The clone takes over the animation, so this object can be deactivated at once.
            // References inside the cloned hierarchy, such as spriteRenderer, point to the clone's
            // own child.
            var spriteView = Instantiate(this, transform.parent);
            spriteView.name = "copy";

            var sample = sampleRef.GetComponent<RectTransform>();
            // Viewport point (0.95, 0.5) is the middle of the right screen edge.
            var targetPos = Camera.main.ViewportToWorldPoint(new Vector3(0.95f, 0.5f));

            spriteView.ScaleAndMove(targetPos);
            gameObject.SetActive(false);
        }

        private void ScaleAndMove(Vector3 targetPos)
        {
            var renderer = this.spriteRenderer;
            // Clearing mask interaction lets the flying copy show outside the sprite mask.
            renderer.maskInteraction = SpriteMaskInteraction.None;

            // Timeline: a 0.6 s wait, then a 1.4 s scale-up, then a 1.2 s fade and a 1.6 s spin
            // start alongside the 1.4 s move. The sequence completes at 3.4 s and destroys the
            // copy.
            var seq = DOTween.Sequence();
            seq.AppendInterval(0.6f);
            seq.Append(transform.DOScale(2f, 1.4f));
            seq.AppendCallback(() =>
            {
                renderer.DOFade(0, 1.2f);
                transform.DOLocalRotate(new Vector3(0, 0, -260), 1.6f);
            });
            seq.Append(transform.DOMove(targetPos, 1.4f));
            seq.OnComplete(() => { Destroy(gameObject); });
        }

        public void OnPointerDown(PointerEventData eventData)
        {
        }

        public void OnPointerUp(PointerEventData eventData)
        {
        }

        public void OnSelect(BaseEventData eventData)
        {
        }

        public SpriteRenderer spriteRenderer;

        public PartFoundEvent foundEvent;

        public SaklambacPartModel model;

        private BoxCollider2D _collider;

        internal SaklambacSamblePartView sampleRef;

        public class PartFoundEvent : UnityEvent<SaklambacScreenPartView>
        {
        }

        internal void SetModel(SaklambacPartModel part)
        {
            var screenRatio = 1.46f; // Ipad ile telefon karşılastırması yaptığımızda bulduğumuz oran.
            float ratio = 1;

            model = part;
            _collider = gameObject.AddComponent<BoxCollider2D>();
            // Part pixel sizes map to world units at 100 per unit, so a 150 x 80 part gets a 1.5 x
            // 0.8 collider.
            float width = part.width / 100f * ratio;
            float height = part.height / 100f * ratio;
            _collider.size = new Vector2(width, height);
            foundEvent = new PartFoundEvent();
        }

        internal void SetTextures(Texture2D subImg, Texture2D maskImg)
        {
            Texture2D tx = FENBETO.PixelWorks.PwTextureMask.CreateMaskTexture(subImg, maskImg);

            GameObject go = new GameObject("spriteRenderer");
            go.transform.SetParent(transform);
            SpriteRenderer spriteRenderer = go.AddComponent<SpriteRenderer>();
            Sprite sprite = Sprite.Create(tx, new Rect(0f, 0f, (float) tx.width, (float) tx.height),
                new Vector2(0.5f, 0.5f));
            spriteRenderer.sprite = sprite;
            spriteRenderer.maskInteraction = SpriteMaskInteraction.VisibleInsideMask;
            spriteRenderer.sortingOrder = 12;
            this.spriteRenderer = spriteRenderer;
        }

        public bool CheckInBounds(Vector2 wordPoint)
        {
            // Clones made by FoundAction are named "copy"; this check keeps them from being found
            // again and returns before _collider is read.
            if (name == "copy")
            {
                return false;
            }

            if (_collider.OverlapPoint(wordPoint))
            {
                FoundAction();
                return true;
            }

            return false;
        }

        public void ShowAnswerAction(SpriteRenderer signViewPrefab)
        {
            Component component = Instantiate(signViewPrefab, transform, false);
            component.transform.localPosition = new Vector3(0f, 0f, 10f);
            component.gameObject.SetActive(true);
            sampleRef.ShowAnswerAction();
        }
    }
}
