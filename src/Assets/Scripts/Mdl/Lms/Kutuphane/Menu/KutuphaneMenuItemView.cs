/*
 * View for one library menu item. InitView stores the model and shows the lock layer for locked
 * models. SetImageSprite fits a sprite inside the image's parent rectangle while keeping its
 * proportions. A click opens the matching book scene, but outside the editor a locked item instead
 * triggers the purchase dialog and shakes its lock icon.
 */
using App.EvneMex;
using App.Dm;
using Assets.Scripts.App.Commands;
using Assets.Scripts.Mdl.IAP;
using DG.Tweening;
using Lms.Dm;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using static DG.Tweening.DOTweenModuleUI;
using Sequence = DG.Tweening.Sequence;

namespace Assets.Scripts.Mdl.Lms.Kutuphane.Menu
{
    public class KutuphaneMenuItemView : MonoBehaviour, IPointerClickHandler
    {
        public Image image;
        public GameObject lockLayer;
        public KutuphaneMenuItemVM model;
        LmsContentNode lmsContentNode;

        void Start()
        {

        }

        private void Awake()
        {
        }

        public void InitView(KutuphaneMenuItemVM model)
        {
            this.model = model;
            // A null model skips the lock update, so the lock layer keeps whatever active state it
            // had.
            if (model != null)
            {
                if (this.model.IsLocked())
                {
                    lockLayer.SetActive(true);
                }
                else
                {
                    lockLayer.SetActive(false);
                }
            }        
        }

        public void SetImageSprite(Sprite sprite)
        {
            // A null sprite leaves the previous sprite and size in place.
            if (sprite == null) return;
            RectTransform containerTransform = image.transform.parent.GetComponent<RectTransform>();

            float containerWidth = containerTransform.rect.width;
            float containerHeight = containerTransform.rect.height;

            // The full texture size is used, not the sprite's own rect, so a sprite cut from a
            // larger texture is sized by the whole texture.
            float imageWidth = sprite.texture.width;
            float imageHeight = sprite.texture.height;

            // Example: a 400x600 texture in a 200x200 container gives width ratio 2 and height
            // ratio 3. Width is below height, so the first branch sets the height to 200 and
            // the width to about 133.
            float imageRatio = imageWidth / imageHeight;
            // These two values say how many times the texture exceeds the container in width and
            // in height. The axis with the larger ratio is pinned to the container and the other
            // side is scaled by the texture's proportions, so the image fits inside the container.
            float containerRatio = imageWidth / containerWidth;
            float containerRatio2 = imageHeight / containerHeight;

            float resizedWidth = 0;
            float resizedHeight = 0;
            if (containerRatio < containerRatio2)
            {
                resizedHeight = containerHeight;
                resizedWidth = resizedHeight * imageRatio;
            }
            else
            {
                resizedWidth = containerWidth;
                resizedHeight = resizedWidth * (imageHeight / imageWidth);
            }

            RectTransform r = image.GetComponent<RectTransform>();
            image.sprite = sprite;
            r.sizeDelta = new Vector2(resizedWidth, resizedHeight);
            r.anchoredPosition = new Vector2(0, 0);
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            var imgTransform = lockLayer.transform.Find("lockIcon");

            // In the editor the lock check is skipped, so locked items open directly.
            if (Application.isEditor == false)
            {
                if (this.model.IsLocked())
                {
                    Debug.Log(this.model.name + "locked edilmis ");
                    IAPDialogTrigger trigger = new IAPDialogTrigger(null, null);
                    trigger.LmsContentTriggerAction();
                    imgTransform.transform.DOShakeScale(1f, 0.3f, 4, 90f, true);
                    return;
                }
            }
           
           // Example: an item named "Hac" fires a LoadLmsContent scene command with the key
           // "BookView_Hac".
           string sceneKey = "BookView_" + this.model.name;
           Facade.ins.Fire(new SceneCommand()
           {
               sceneKey = sceneKey,
               action = SceneAction.LoadLmsContent
           });
           
        }
    }
}
