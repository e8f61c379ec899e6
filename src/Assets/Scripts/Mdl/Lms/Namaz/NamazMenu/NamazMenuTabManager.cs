/*
 * Coordinates the three tabs abdestBtn, eNamazBtn and bNamazBtn. InitTabManager fills each tab's
 * panel from chapters in LmsDataService.ins.treeDm, then opens the first tab 0.4 seconds later
 * through Invoke. The static lockComp flag gates the click listeners, BtnClickAction and each
 * tab's show and hide animations. While it is true, only the panel contents and titles are set up.
 * BtnClickAction closes the other tabs and sizes the opened panel to the width left over.
 */
using System.Collections.Generic;
using System.Linq;
 using Assets.Scripts.Mdl.Lms.Services;
 using UnityEngine;
 using UnityEngine.UI;

namespace Assets.Scripts.Mdl.Lms.Namaz.NamazMenu {
    public class NamazMenuTabManager : MonoBehaviour {
        /// <summary>
        /// Static, so every instance and NamazMenuTabButton read the same flag. It starts out true.
        /// </summary>
        public static bool lockComp = true;
        public NamazMenuTabButton abdestBtn;
        public NamazMenuTabButton eNamazBtn;
        public NamazMenuTabButton bNamazBtn;
        private List<NamazMenuTabButton> btnList;

        public float startPosX;
      
        private void Awake() {

        }

        private void Start() {

        }

        /// <summary>
        /// Padding is added once per button, including the last, in BtnClickAction.
        /// </summary>
        private float padding=6;

        public void InitTabManager() {
            // Panels are filled before the button list is built, whatever lockComp holds.
            SetPanelsData();
            btnList = new List<NamazMenuTabButton>() { abdestBtn, eNamazBtn, bNamazBtn };
            if (!lockComp) {
                foreach (var item in btnList) {
                    // Listeners are added only if lockComp is false at this moment. Clearing the
                    // flag later adds none.
                    item.GetComponent<Button>().onClick.AddListener(() => { BtnClickAction(item); });
                }
            }

            // InitializeLayout runs 0.4 seconds later via Unity's Invoke, not within this call.
            Invoke(nameof(InitializeLayout),0.4f);
        }

        private void SetPanelsData() {
           
            // Each chapter lookup result is dereferenced below without a check, so every named
            // chapter must exist in the tree.
            var tree=LmsDataService.ins.treeDm;
            var anlatimChapter = tree.GetChapter("anlatim");
            var erkekNamazlarChapter = tree.GetChapter("namazlar_erkek");
            var bayanNamazlarChapter = tree.GetChapter("namazlar_kiz");
            var digerNamazlar = tree.GetChapter("namazlar_diger");
            var ilmihaNamaz = tree.GetChapter("ilmihal_namaz");
            var ilmihaAbdest = tree.GetChapter("ilmihal_abdest");
            
            
            // The abdest tab gets one intro node from "anlatim", then the "ilmihal_abdest" list
            // under its group title.
            abdestBtn.panel.InsertContentNode(anlatimChapter.FindContentDm("abdest"));
            abdestBtn.panel.InsertDataList(ilmihaAbdest.contentList,ilmihaAbdest.groupDm.title);
            
            // Both namaz tabs get their own intro node and their own chapter. Each then gets the
            // shared "namazlar_diger" and "ilmihal_namaz" lists, so those items appear in both
            // panels.
            bNamazBtn.panel.InsertContentNode(anlatimChapter.FindContentDm("namaz_anlatim_kiz"));
            bNamazBtn.panel.InsertDataList(bayanNamazlarChapter.contentList,bayanNamazlarChapter.groupDm.title);
            bNamazBtn.panel.InsertDataList(digerNamazlar.contentList,digerNamazlar.groupDm.title);
            bNamazBtn.panel.InsertDataList(ilmihaNamaz.contentList,ilmihaNamaz.groupDm.title);
            
            eNamazBtn.panel.InsertContentNode(anlatimChapter.FindContentDm("namaz_anlatim_erkek"));
            eNamazBtn.panel.InsertDataList(erkekNamazlarChapter.contentList,erkekNamazlarChapter.groupDm.title);
            eNamazBtn.panel.InsertDataList(digerNamazlar.contentList,digerNamazlar.groupDm.title);
            eNamazBtn.panel.InsertDataList(ilmihaNamaz.contentList,ilmihaNamaz.groupDm.title);
            
            // Panel titles come from LangDm localisation keys.
            abdestBtn.panel.titleText.text = global::App.Dm.LangDm.ins.Lcl("abdest");
            eNamazBtn.panel.titleText.text = global::App.Dm.LangDm.ins.Lcl("erkekler_icin_namaz");
            bNamazBtn.panel.titleText.text = global::App.Dm.LangDm.ins.Lcl("bayanlar_icin_namaz");
        }

        private void InitializeLayout() {
            // The first list entry is abdestBtn, so that tab is the one opened at start.
            var eBtn=btnList.FirstOrDefault();
            BtnClickAction(eBtn);
        }


        private void BtnClickAction(NamazMenuTabButton target) {
            if (lockComp) {
                return;
            }
            var p = padding;
            float sum = 0;
            // Clicking a tab that is already open opens another tab instead: index 0 and 1 map to
            // 2, and index 2 maps to 1. For example, clicking an open abdestBtn opens bNamazBtn.
            if (target.isOpen) {
                var index=btnList.IndexOf(target);
                var newIndex = index;
                if (index == 0) {
                    newIndex = 2;
                } else if (index == 1) {
                    newIndex = 2;
                }else if (index == 2) {
                    newIndex = 1;
                }
                target = btnList[newIndex];
            }
            // Every non-target contributes closedWidth and the target contributes openWidth, each
            // plus the padding. With closedWidth 100, openWidth 200 and padding 6, sum = 100 + 100
            // + 200 + 18 = 418.
            foreach (var item in btnList) {
                if (item != target) {
                    item.HideButton();
                    sum += item.closedWidth;
                }
                else {
                    
                    sum += item.openWidth;
                }

                sum += p;
            }
            var screenWidth = Screen.width;
            // The width comes from a fixed 1280, not Screen.width. With sum 418 the result is 1280
            // - 418 - 15 = 847.
            var panelWidth = (1280 - sum)-15f;
            target.panelWidth = panelWidth;
            // panelWidth is assigned before ShowButton so that the button can pass it on to its
            // panel.
            target.ShowButton();
        }

        private void ENamazClick() {
            eNamazBtn.isOpen = true;
            bNamazBtn.isOpen = false;
            abdestBtn.isOpen = false;
        }
       
        private void MoveButton(NamazMenuTabButton btn,float posX) {
        }

        private void BNamazClick() {
            eNamazBtn.isOpen = false;
            bNamazBtn.isOpen = true;
            abdestBtn.isOpen = false;
        }
        private void AbdestClick() {
            eNamazBtn.isOpen = false;
            bNamazBtn.isOpen = false;
            abdestBtn.isOpen = true;
        }
        
    }
}
