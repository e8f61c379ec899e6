/*
 * Shows one level tile and handles clicks on it. InitView sets the 1-based number, shows the lock
 * layer when locking applies, and shows stars when regActive is set; a click on a locked tile
 * shakes its lock icon and may open a purchase dialog, while a click on an unlocked tile sets the
 * current level and notifies the LevelSelectWinMed.
 */
using Assets.Scripts.Games.Common.GameModel.LevelModel;
using Assets.Scripts.Games.Common.GameModel;
using Assets.Scripts.Common.Extensions;
using Assets.Scripts.Games.Common.GameMenu;
using Assets.Scripts.Mdl.IAP;
using DG.Tweening;
using UniRx;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Assets.Scripts.Games.Common.LevelSelectWindow
{
    public class LswMenuItemView : MonoBehaviour, IPointerClickHandler
    {
        public Image lockImage;
        public GameLevelItemStarsView starView;
        public GameObject lockLayer;
        public Text numText;


        private GameLevelMenuItemVM model;


        public void OnPointerClick(PointerEventData eventData)
        {
         
            // Locks only count when regActive is set, which matches the check in InitView.
            if (model.regActive && model.IsLocked())
            {

                Debug.Log (model.model.index +"locked edilmis ");
                lockLayer.transform.Find("lockIcon").transform.DOShakeScale(1f, 0.3f , 4 );
                // The purchase dialog opens only for a level that is not accessible while
                // PaymentDm has no receipt; both of its callbacks are empty.
                if (!model.model.accessible && !PaymentDm.hasReceip)
                {
                    var cb = new IAPDialogTrigger( () => {
                        
                    }, () => {

                    });
                    cb.GameLevelTriggerAction();
                }
             
                return;
            }

            GameAbsDm.SetCurrentLevel(model.model);
            // The first LevelSelectWinMed found in the scene receives the choice and hides the
            // window.
            FindObjectOfType<LevelSelectWinMed>().OnLevelSelect(model.model);
        }

        public void InitView(GameLevelMenuItemVM model)
        {
            this.model = model;

            // index is 0-based, so level index 0 shows as 1.
            int textVal = model.model.index + 1;
            numText.text = textVal.ToString();

            if (model != null)
            {
                if ( model.regActive && this.model.IsLocked())
                {

                    lockLayer.SetActive(true);
                    numText.gameObject.SetActive(false);
                }
                else
                {
                    lockLayer.SetActive(false);
                }

                if (model.regActive )
                {
                    starView.SetStarCount(model.GetStarCount());
                }
                else
                {
                    starView.gameObject.SetActive(false);
                }

            }
        }
    }

}
