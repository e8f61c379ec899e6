/*
 * Draws a single difference region inside a panel. InitView places a child Image at the part's
 * coordinates and either fills it with a patch cropped from the filled texture or makes it fully
 * transparent. OnPartClick marks the model found once and reports to FarkBulPlayScene.ins.
 */
using Assets.Scripts.Games.FarkBulmaca.FBModel;
using Common.Extensions;
using FENBETO.PixelWorks;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Assets.Scripts.Games.FarkBulmaca.PlayObjects
{
    public class FarkBulPartImgView : MonoBehaviour
    {
        public const float PPU = 100f;
        public FBPartModel model;
        public PartFoundEvent foundEvent;

        public Image image;
        public bool debugMode = true;
        private RectTransform _rectTr = null;
        public Button btn;

        void Awake()
        {
        }

        void Start()
        {

        }

        public void InitView(FBPartModel model, Texture2D fillTexture, bool isActivePart)
        {
            this.model = model;
            var partItem = new GameObject("image");
            partItem.transform.SetParent(transform);
            image = partItem.AddComponent<Image>();

            foundEvent = new PartFoundEvent();

            if (isActivePart)
            {
                // The crop starts at (x1, y2), the same corner later used as the view's anchored
                // position, and spans the model's width and height.
                var tex = PwTextureCropper.GetSubTexure(fillTexture, (int)model.x1, (int)model.y2, model.width, model.height);

                var sprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));
                image.sprite = sprite;
            }
            else
            {
                // Alpha 0 hides the part without removing it, so FBImageView can still hit-test
                // its rectangle.
                image.gameObject.AddComponent<CanvasGroup>().alpha = 0f;
            }
            image.preserveAspect = true;
            image.transform.localScale = new Vector3(1, 1, 1);
            image.transform.localPosition = new Vector3(0, 0, 0);
            var partItemRect = image.GetComponent<RectTransform>();
            partItemRect.sizeDelta = new Vector2(model.width, model.height);


            int x = model.x1;
            int y = model.y2;

            // With the pivot and both anchors at (0,0), anchoredPosition is the offset of the
            // part's bottom-left corner from the holder's bottom-left corner, in the XML's pixel
            // units after the parser's y flip.
            this.rectTr.pivot = new Vector2(0, 0);
            this.rectTr.anchorMax = new Vector2(0, 0);
            this.rectTr.anchorMin = new Vector2(0, 0);
            this.rectTr.sizeDelta = partItemRect.sizeDelta;
            this.rectTr.anchoredPosition3D = new Vector3(x, y);
            transform.localScale = new Vector3(1, 1, 1);
        }

        /// <summary>
        /// FBImageView creates this GameObject with a plain Transform, so the first access adds a
        /// RectTransform, and the field caches it for later calls.
        /// </summary>
        public RectTransform rectTr
        {
            get
            {
                if (this._rectTr == null)
                    this._rectTr = this.gameObject.AddComponent<RectTransform>();
                return this._rectTr;
            }
        }

        private void AddNumTextView()
        {
            var partNumText = new GameObject("num_label", typeof(Text), typeof(RectTransform));
            partNumText.transform.SetParent(transform);
            var text = partNumText.GetComponent<Text>();
            text.text = model.index.ToString();
        }


        /// <summary>
        /// A concrete subclass is needed because Unity does not serialize the generic UnityEvent
        /// type directly.
        /// </summary>
        public class PartFoundEvent : UnityEvent<FarkBulPartImgView>
        {

        }

        public void OnPartClick()
        {
            // Taps during an ad are ignored. The found check makes repeat taps on the same part do
            // nothing, and found is set before the scene callback, which relies on it when
            // counting.
            if(Singleton<Mdl.CaltaRex.CalvaRex>.Instance.isShowing)
                return;
            if (!model.found)
            {
                model.found = true;
                FarkBulPlayScene.ins.OnPartClick(this);
            }
        }
    }
}
