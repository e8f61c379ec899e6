/*
 * Adds sure and dua play modes and a repeat switch to a MIMETOScene player. Start hooks scene-set
 * events and the toggle callbacks, and restores the saved mode. A mode change switches to the
 * current chapter's first or second content. Each scene set re-hooks the end-of-clip handler. At
 * the end of a clip, the player repeats it or advances according to the mode: QuranMeal walks the
 * content tree in linear order, while the other modes jump to the next chapter.
 */
using Assets.Scripts.Mdl.Lms.Services;
using Assets.Scripts.Mdl.Lms.sureDua.menu;
using Assets.Scripts.Mdl.Lms.sureDua.SureDuaModel;
using Assets.Scripts.Mdl.Media.Video;
using App.EvneMex;
using App.Comp;
using App.Dm;
using Assets.Scripts.App.Commands;
using UnityEngine;
using UnityEngine.UI;
using Lms.Dm;

namespace Assets.Scripts.Mdl.Lms.sureDua.player
{
    public class SureDuaPlayerExt : MonoBehaviour
    {
        public MIMETOScene mimetoRef;
        public MimetoPcSceneHelper pcHelper;
        public SureDuaPlayModeToggle playModeBtn;
        public SureDuaRepeatToggle repeatBtn;
        public SureDuaPlayMode playMode;
        SceneResDm sceneDm;
        SureDuaContentTree contentTree;

        void Start()
        {    
            mimetoRef.SceneDmSetListener += OnSceneDmSet;
            this.playModeBtn.onChange = OnPlayModeChange;
            this.repeatBtn.onChange = OnRepeatModeChange;

            // The mode is stored as an int under "sureDuaPlayMode" and defaults to Quran when
            // nothing is saved.
            playMode = (SureDuaPlayMode)PlayerPrefs.GetInt("sureDuaPlayMode",(int)SureDuaPlayMode.Quran);

            playModeBtn.SetMode(playMode);
        }

        private void OnRepeatModeChange(bool repeatOn)
        {
            // Written to the shared app cookie, which the end-of-clip handlers read.
            CookieHelper.appCookie.repeatSingleVideo = repeatOn;
        }

        void OnPlayModeChange(SureDuaPlayMode mod){
            playMode = mod;
            var ch = LmsDataService.ins.currChapter;
            LmsContentNode node = null;
            PlayerPrefs.SetInt("sureDuaPlayMode",(int)playMode);
            // Meal uses the chapter's second content (index 1); Quran and QuranMeal use the first
            // (index 0). Meal therefore needs a chapter with at least two contents.
            switch (mod)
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

            // Switches only when the chosen content is not already current, so picking the same
            // mode again does not restart playback.
            if (node != null && node != LmsDataService.ins.currContent)
            {
                mimetoRef.UpdateSceneDm(node.sceneNode);
            }
        }

        void OnSceneDmSet(SceneResDm dm)
        {
            Debug.Log("onscenedm set " + dm.key);
            // Re-added on every scene set; removed first so one end-of-clip calls this handler once.
            mimetoRef.GetPlayer().EventManager.PlayerEndReachedListener -= OnPlayerEndReached;
            mimetoRef.GetPlayer().EventManager.PlayerEndReachedListener += OnPlayerEndReached;
            sceneDm = dm;
            if (contentTree == null)
            {
               // The tree is fetched lazily on the first scene set. NextContentAction reads it, so
               // at least one scene set must happen first.
               contentTree = LmsDataService.ins.GetTreeDm<SureDuaContentTree>(); 
            }
        }
        void OnPlayerEndReached()
        {
            if (CookieHelper.appCookie.repeatSingleVideo)
            {
                var pl = mimetoRef.GetPlayer();
                {
                    pl.Play();
                }
            }
            else if (CookieHelper.appCookie.autoPlayVideo)
            {
                NextContentAction();
            }
        }
        void NextContentAction()
        {
            var st = ResManager.ins.dm.sceneTree;            
            var ch = LmsDataService.ins.currChapter;

            var content = LmsDataService.ins.currContent;
            SceneResDm sceneRef = null;
            
            if(playMode == SureDuaPlayMode.QuranMeal)
            {
                // QuranMeal follows the linear order of the tree, which can cross into the next
                // chapter. A next node that is not a video leaves sceneRef null, which leads to
                // LoadNextLmsScene below.
                var next = contentTree.GetNextLinearNode(content.sceneNode.key);
                var dm1 = next.sceneNode;
                if (dm1 == null)
                {
                    return;
                }
                else if (dm1.GetSceneType() == SceneType.LmsContentVideo)
                {
                    sceneRef = dm1;
                }
            } 
            else if(playMode == SureDuaPlayMode.Quran)
            {
                // Quran selects the next chapter and uses the first node that PopContentNode
                // returns after SetChapter.
                var nextChapter = contentTree.GetNextChapter(ch);
                if(nextChapter!=null){
                    LmsDataService.ins.SetChapter(nextChapter);
                    content = LmsDataService.ins.PopContentNode();
                    sceneRef = content.sceneNode;
                }
            } 
            else 
            {
                // Any other mode, Meal included, pops twice and plays the second node, matching
                // the index 1 used in OnPlayModeChange.
                var nextChapter = contentTree.GetNextChapter(ch);
                if(nextChapter!=null){
                    LmsDataService.ins.SetChapter(nextChapter);
                    LmsDataService.ins.PopContentNode();
                    content = LmsDataService.ins.PopContentNode();
                    sceneRef = content.sceneNode;
                }
            }

            // With no next chapter or usable node, sceneRef stays null and the next LMS scene is
            // loaded through the facade.
            if(sceneRef!=null){
                mimetoRef.UpdateSceneDm(sceneRef);
            } else {
                Facade.ins.Fire<SceneCommand>(new SceneCommand {action = SceneAction.LoadNextLmsScene});
            }            
        }
        void Awake()
        {
        }
    }
}
