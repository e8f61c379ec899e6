/*
 * Shows one color button per palette color for a difficulty and reports the picked color through
 * selectEvent. UpdateButtons rebuilds the buttons only when the difficulty changes and loads a
 * bucket sprite for each color. Each button's click moves the selection highlight from the
 * previous button to itself. After a rebuild the first button is clicked in code, so listeners get
 * a starting color.
 */
using Assets.Scripts.Common.Utils.Display;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Assets.Scripts.Games.ColoringBook.ColoringBookUI
{

    public class CLBColorSelectUI : MonoBehaviour
    {
        public class ColorSelectEvent : UnityEvent<Color>
        {

        }

        //events
        public ColorSelectEvent selectEvent = new ColorSelectEvent();

        public GameObject btnHolder;
        public CLBSelectColorBtn selectedBtn;
        private List<CLBSelectColorBtn> btnList;

        /// <summary>
        /// Created with the component, so a listener added before Start is kept.
        /// </summary>
        void Awake()
        {

        }

        void Start()
        {
            // The event is recreated only if something cleared it, so listeners added earlier are
            // kept.
            if (this.selectEvent == null)
            {
                this.selectEvent = new ColorSelectEvent();
            }
        }

        /// <summary>
        /// -1 matches no difficulty, so the first UpdateButtons call always builds the buttons.
        /// </summary>
        int currDiff = -1;
        public CLBSelectColorBtn btnPrefab;



        //update Buttons accoring to difficulties
        public void UpdateButtons(int diff)
        {
            // The bundle is fetched on every call, even when the buttons are not rebuilt.
            var resBundle = global::App.EvneMex.ResManager.ins.bundleManager.GetBundle("game_common_painting");
            if (currDiff != diff)
            {

                if (btnList != null)
                {
                    // The old buttons are cleared before the list is replaced.
                    ViewListUtils.ClearViewList(btnList);
                }

                btnList = new List<CLBSelectColorBtn>();


                var colorList = CBModel.ColoringBookDm.currentDm.colorMap[diff];
                currDiff = diff;
                // The prefab itself stays hidden; each clone is activated after its sprite is set.
                btnPrefab.gameObject.SetActive(false);
                foreach (var color in colorList)
                {
                    //create buttons
                    string spriteName = "bucket_" + color.hex;
                    var sprit = resBundle.LoadAsset<Sprite>(spriteName);

                    var btn = Object.Instantiate(btnPrefab, btnHolder.transform, false);
                    var btnCompo = btn.GetComponent<Button>();
                    btn.icon.sprite = sprit;
                    btn.gameObject.SetActive(true);

                    //add events
                    btnCompo.onClick.AddListener(() =>
                    {
                        // Clicking the button that is already selected does nothing and raises no
                        // event.
                        if (btn == this.selectedBtn)
                        {
                            return;
                        }

                        btn.SelectAction();

                        if (this.selectedBtn)
                        {
                            this.selectedBtn.DeselectAction();
                        }

                        this.selectedBtn = btn;

                        this.selectEvent.Invoke(color.color);
                    });

                    btnList.Add(btn);
                }

                // Needs a non-empty palette; First throws otherwise.
                CBModel.ColoringBookDm.currentDm.currColor = colorList.First().color;
                
                // The simulated click runs the listener, which selects the first button and
                // invokes selectEvent with its color.
                btnList.First().GetComponent<Button>().onClick.Invoke();
            }
        }
    }
}
