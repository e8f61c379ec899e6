/*
 * Settings popup with one toggle per play mode, kept so that only one is on at a time. Start shows
 * the tree's current mode on the toggles, then adds listeners. Turning a toggle on calls SetMode
 * and switches the other two off. SetMode stores the mode on SureDuaContentTree and moves playback
 * to the current chapter's first or second content.
 */
using Assets.Scripts.Mdl.Lms.Services;
using Assets.Scripts.Mdl.Lms.sureDua.menu;
using Assets.Scripts.Mdl.Lms.sureDua.SureDuaModel;
using Assets.Scripts.Mdl.Media.Video;
using Lms.Dm;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Mdl.Lms.sureDua.player
{
    public class SureDuaVideoSettingsPopup : MonoBehaviour
    {
        public Toggle arModeToggle;
        public Toggle trModeToggle;
        public Toggle arTrModeToggle;
        SureDuaPlayMode currMode;
        public MIMETOScene mimetoRef;
        void Start()
        {
            var treeDm = LmsDataService.ins.GetTreeDm<SureDuaContentTree>();            
            // The toggles are set before the listeners are added, so this initial state does not
            // call SetMode.
            switch (treeDm.playMode)
            {
                case SureDuaPlayMode.Meal:
                    arModeToggle.isOn = false;
                    trModeToggle.isOn = true;
                    arTrModeToggle.isOn = false;
                    break;
                case SureDuaPlayMode.Quran:
                    arModeToggle.isOn = true;
                    trModeToggle.isOn = false;
                    arTrModeToggle.isOn = false;
                    break;
                case SureDuaPlayMode.QuranMeal:
                    arModeToggle.isOn = false;
                    trModeToggle.isOn = false;
                    arTrModeToggle.isOn = true;
                    break;
            }

            arModeToggle.onValueChanged.AddListener(val =>
            {
                // Only the switch to on does anything. Turning the other toggles off here fires
                // their listeners with false, and those return without acting.
                if (val)
                {
                    SetMode(SureDuaPlayMode.Quran);
                    trModeToggle.isOn = false;
                    arTrModeToggle.isOn = false;
                }
            });
            trModeToggle.onValueChanged.AddListener(val =>
            {
                if (val)
                {
                    SetMode(SureDuaPlayMode.Meal);
                    arModeToggle.isOn = false;
                    arTrModeToggle.isOn = false;
                }
            });
            arTrModeToggle.onValueChanged.AddListener(val =>
            {
                if (val)
                {
                    SetMode(SureDuaPlayMode.QuranMeal);
                    trModeToggle.isOn = false;
                    arModeToggle.isOn = false;
                }
            });
        }

        public void SetMode(SureDuaPlayMode playMode)
        {
            if (currMode != playMode)
            {
                currMode = playMode;
            }
            
            var treeDm = LmsDataService.ins.GetTreeDm<SureDuaContentTree>();
            // The mode is kept on the shared tree model, which Start reads the next time the popup
            // opens.
            treeDm.SetPlayMode(playMode);
            var ch = LmsDataService.ins.currChapter;
            LmsContentNode node = null;
            // Same index mapping as SureDuaPlayerExt: index 1 for Meal, index 0 for the other two
            // modes.
            switch (playMode)
            {
                case SureDuaPlayMode.Meal:
                    node = ch.contentList[1];
                    break;
                case SureDuaPlayMode.Quran:
                    node = ch.contentList[0];
                    break;
                case SureDuaPlayMode.QuranMeal:
                    node = ch.contentList[0];   
                    break;
                default:
                    break;
            }

            // No scene change happens when the chosen content is already playing.
            if (node != null && node != LmsDataService.ins.currContent)
            {
                mimetoRef.UpdateSceneDm(node.sceneNode);
            }
        }
    }
}
