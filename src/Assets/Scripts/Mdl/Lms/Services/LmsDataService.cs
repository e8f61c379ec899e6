/*
 * Holds the current LMS selection: which course tree is loaded, the current chapter and the
 * current content node, reachable through the static ins. Initialize must run first, since it
 * publishes ins and fills the map from LmsName to tree type. InitLmsDm replaces any loaded tree,
 * builds the new one through that map and selects its intro or first chapter. Setting currContent
 * also passes the node to currChapter, so a chapter has to be selected before content.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using App.EvneMex;
using App.Core;
using App.Dm;
using Assets.Scripts.Common.Extensions;
using Assets.Scripts.Mdl.Lms.Namaz.NamazModel;
using Assets.Scripts.Mdl.Lms.sureDua.SureDuaModel;
using Lms.Dm;
using Lms.Elifba.Dm;
using UnityEngine;

namespace Assets.Scripts.Mdl.Lms.Services
{
    public class LmsDataService : ISingletion
    {
        public LmsName lmsName { get; private set; }

        /// <summary>
        /// Set only by Initialize and cleared by Destroy, so it is null before the first and after
        /// the second.
        /// </summary>
        public static LmsDataService ins { get; private set; }

        public bool playIntroFlag;

        public LmsContentTree treeDm;

        Dictionary<LmsName, Type> contentTreeMap;
        private LmsContentChapter _currChapter;

        public string currLmsName; // farklı preferences kaydı için var.


        public LmsContentChapter currChapter
        {
            get => _currChapter;
            set => _currChapter = value;
        }

        private LmsContentNode _currContent;

        public LmsContentNode currContent
        {
            get => _currContent;
            // Calls into currChapter, so assigning content while no chapter is selected would
            // dereference null.
            private set
            {
                _currContent = value;
                currChapter.SetCurrentContent(_currContent);
            }
        }

        public LmsDataService()
        {

        }
        public void Initialize()
        {
            ins = this;
            InitContentTreeMap();
        }

        public void InitContentTreeMap()
        {
            contentTreeMap = new Dictionary<LmsName, Type>();
            contentTreeMap[LmsName.namazHocasi] = typeof(NamazContentTree);
            contentTreeMap[LmsName.elifba] = typeof(ElifbaContentTree);
            contentTreeMap[LmsName.surelerDualar] = typeof(SureDuaContentTree);
        }

        public void InitLmsDm(LmsName lmsName)
        {
            InitLmsDm(lmsName.ToString());
        }

        /// <summary>
        /// A previously loaded tree is torn down, notifying CGReg of the exit, before the new one
        /// is built. playIntroFlag is raised on every call, and an intro chapter, when present, is
        /// chosen over the first chapter.
        /// </summary>
        public void InitLmsDm(string _lmsName)
        {
            lmsName = _lmsName.ParseEnum<LmsName>();
            playIntroFlag = true;
            if (treeDm != null)
            {
                ClearCurrent();
            }

            currLmsName = _lmsName;
            treeDm = CreateContentTree(lmsName);
            CGReg.ins.WillLmsStart(_lmsName);
            if (treeDm.introModel != null)
            {
                SetChapter(treeDm.introModel);
            }
            else
            {
                SetChapter(treeDm.chapters[0]);
            }
        }

        /// <summary>
        /// Mapped names are built through Activator with lmsName as the constructor argument. Names
        /// missing from the map get a plain LmsContentTree.
        /// </summary>
        LmsContentTree CreateContentTree(LmsName lmsName)
        {
            contentTreeMap.TryGetValue(lmsName, out var type);
            if (type != null)
            {
                return (LmsContentTree)Activator.CreateInstance(type, lmsName);
            }
            else
            {
                return new LmsContentTree(lmsName);
            }
        }

        /// <summary>
        /// The chapter is reset on every selection, even when the same chapter is selected again.
        /// </summary>
        public void SetChapter(LmsContentChapter chapter)
        {
            currChapter = chapter;
            chapter.ResetChapter();
        }

        /// <summary>
        /// The scene's parent names the chapter and its grandparent names the LMS. SingleOrDefault
        /// gives null when no chapter matches and throws when several do.
        /// </summary>
        public void InitLmsDm(SceneResDm sceneDm)
        {
            InitLmsDm(sceneDm.parent.parent.name);
            var chapterRef = sceneDm.parent;
            var chapter = treeDm.chapters.SingleOrDefault(x => x.Name == chapterRef.name);
            SetChapter(chapter);
        }

        public LmsContentChapter SetChapter(string chapterName)
        {
            var chapter = treeDm.GetChapter(chapterName);
            SetChapter(chapter);
            return chapter;
        }

        public void OnLmsExit()
        {
            if (currChapter != null)
                currChapter.ResetChapter();
            currChapter = null;
        }

        public void OnChapterExit()
        {
            if (currChapter != null)
                currChapter.ResetChapter();
            currChapter = null;
        }

        /// <summary>
        /// Advances the chapter's own position and makes the popped node current, which also passes
        /// it to the chapter.
        /// </summary>
        public LmsContentNode PopContentNode()
        {
            var node = currChapter.PopContentNode();
            currContent = node;
            return node;
        }

        public void SetContentNode(LmsContentNode node)
        {
            currContent = node;
        }


        /// <summary>
        /// Only a key that differs from the current content's scene key triggers a lookup. In that
        /// case the node's parent scene picks the chapter, which is reselected and reset before the
        /// node becomes current.
        /// </summary>
        public LmsContentNode SetContentScreen(String screenKey)
        {
            if (currContent == null || currContent.sceneNode.key != screenKey)
            {
                var node = treeDm.GetNode(screenKey);
                var chapterDm = node.sceneNode.parent;
                var chapter = treeDm.GetChapter(chapterDm.name);
                SetChapter(chapter.Name);
                SetContentNode(node);
                return node;
            }
            else
            {
                return currContent;
            }
        }

        public T GetTreeDm<T>() where T : LmsContentTree
        {
            return treeDm as T;
        }


        /// <summary>
        /// ClearCurrent notifies CGReg before clearing. Destroy also clears ins and the type map,
        /// so Initialize must run again before any new InitLmsDm.
        /// </summary>
        public void ClearCurrent()
        {
            CGReg.ins.WillLmsExit();
            DestroySelf();
        }

        public void DestroySelf()
        {
            if (treeDm != null)
            {
                treeDm.Destroy();
                treeDm = null;
            }
            // Written to the field directly, because the property setter would call into
            // currChapter.
            _currContent = null;
            currLmsName = null;
            currChapter = null;
        }

        public void Destroy()
        {
            ins = null;
            DestroySelf();
            contentTreeMap = null;
        }
    }

}
