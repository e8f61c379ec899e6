/*
 * Drives one level tile in the level-select menu. InitView binds a GameLevelMenuItemVM and sets
 * the lock overlay, the star view and the optional level number from it. The owning page calls
 * SetImageSprite later, when the page becomes visible, to fit the level icon inside the image's
 * parent rect. A click either shakes the lock icon or records the chosen level and fires a scene
 * command that loads the next sibling scene.
 */
using App.Dm;
using Assets.Scripts.Games.Common.GameModel;
using Assets.Scripts.Games.Common.GameModel.LevelModel;
using UnityEngine;
using App.EvneMex;
using DG.Tweening;
using TMPro;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Assets.Scripts.Games.Common.GameMenu
{
    public class GameLevelMenuItemView : MonoBehaviour,IPointerClickHandler
    {
		public Image image;
        public GameObject levelNumText;
        public bool showLevelNums;
        public GameLevelItemStarsView starView;
        public GameObject lockLayer;
        public GameLevelMenuItemVM model;

        void Start () {
		
		}
		
        void Awake(){
            
        }

	    /// <summary>
	    /// A null model leaves every child view as it was. The model is still stored, and
	    /// OnPointerClick would then fail when it reads it.
	    /// </summary>
	    public void InitView(GameLevelMenuItemVM model){
            this.model = model;
            if (model != null)
            {
                // IsLocked is also true for inaccessible levels, so with registration active the
                // overlay shows for unpurchased levels as well as for locked ones.
                if (model.regActive && this.model.IsLocked())
                {
                    lockLayer.SetActive(true);
                }
                else
                {
                    lockLayer.SetActive(false);
                }

                // With registration inactive, the star view is hidden entirely instead of showing
                // zero stars.
                if (model.regActive)
                {
                    starView.SetStarCount(model.GetStarCount());
                }
                else
                {
                    starView.gameObject.SetActive(false);
                }
                
                if (showLevelNums)
                {
                    levelNumText.SetActive(true);
                    // The shown number is one-based: the level with index 0 is labelled "1".
                    levelNumText.GetComponentInChildren<TextMeshProUGUI>().text = "" + (model.model.index + 1);
                    // When the tile has earned stars, the number is moved to the top of its text
                    // box.
                    if (model.GetStarCount() > 0)
                    {
                        levelNumText.GetComponentInChildren<TextMeshProUGUI>().verticalAlignment =
                            VerticalAlignmentOptions.Top;
                    }
                }
                else if (this.levelNumText != null)
                {
                    levelNumText.SetActive(false); 
                }
            }
	    }
        

	    public void SetImageSprite(Sprite sprite){
            // In level-number mode the tile shows no icon, so the sprite is ignored.
            if (showLevelNums)
            {
                return;
            }
            
            RectTransform parentRt = this.image.transform.parent.GetComponent<RectTransform>();
            float pWidth = parentRt.rect.width;
            float pHeight = parentRt.rect.height;
            
            float imgWidth = sprite.texture.width;
            float imgHeight = sprite.texture.height;
            
            // Example: parent 200x100 and texture 400x400 give hRate 2 and vRate 4, so the height
            // fills at 100 and the width is 100. A 400x100 texture gives hRate 2 and vRate 1, so
            // the width fills at 200 and the height is 50.
            float rate = imgWidth * 1f / imgHeight;
            float hRate = imgWidth * 1f / pWidth;
            float vRate = imgHeight * 1f / pHeight;
            float targetWidth = 0;
            float targetHeight = 0;
            // When the height ratio is the larger one, this branch fills the height, so the
            // sprite fits in both dimensions.
            if (hRate < vRate)
            {
                targetHeight = pHeight;
                targetWidth = targetHeight * rate;
            }
            else
            {
                targetWidth =pWidth;
                targetHeight = targetWidth * imgHeight / imgWidth;
            }
            
            var rt = this.image.GetComponent<RectTransform>();
            this.image.sprite = sprite;
            rt.sizeDelta = new Vector2(targetWidth, targetHeight);
            // The icon is centred on its anchor once it has been resized.
            rt.anchoredPosition = new Vector2(0, 0);
        }

       
        public void OnPointerClick(PointerEventData eventData)
        {
            // The lock icon is looked up by the child name "lockIcon" under the lock layer, and
            // both rejection branches shake it.
            var lockIconT = lockLayer.transform.Find("lockIcon");
            // Both lock checks are bypassed in the editor, so any level can be opened there.
            // Inaccessible levels are rejected even when registration is inactive.
            if (!Application.isEditor && !model.model.accessible)
            {
                lockIconT.transform.DOShakeScale(1.0f, 0.3f, 4, 90, true);
                return;
            }
            if (!Application.isEditor && this.model.regActive && this.model.IsLocked())
            {
                Debug.Log(model.model.index+"locked edilmis ");
                lockIconT.transform.DOShakeScale(1.0f, 0.3f, 4, 90, true);
                return;
            }
            
            // The chosen level is recorded on GameAbsDm before the scene command fires.
            GameAbsDm.SetCurrentLevel(this.model.model);
	        global::App.EvneMex.Facade.ins.Fire(new Assets.Scripts.App.Commands.SceneCommand(){
                action = SceneAction.LoadNextSiblingScene
            });
        }
        
    }
}
