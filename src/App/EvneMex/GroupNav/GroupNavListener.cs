/*
 * Runs enter and exit actions on nested scene groups when the active scene changes, and ties those
 * actions to LMS and game session setup. DidSceneChange compares the ancestor chains of the old
 * and new scenes. It exits groups that are no longer ancestors, then enters the new chain from the
 * outermost group inward. AddListeners attaches handlers to every LMS and game group in
 * ResManager.ins.dm.sceneTree, so that tree must already be loaded.
 */
using Assets.Scripts.Games.Common.GameModel;
using Assets.Scripts.Games.Common.GameModel.GameDataParse;
using Assets.Scripts.Mdl.AlcAnalytics;
using Assets.Scripts.Mdl.Lms.Services;
using System.Collections.Generic;

namespace App.EvneMex.GroupNav
{
    public class GroupNavListener
    {
        /// <summary>
        /// Example: an old scene under A&gt;B&gt;C and a new scene under A&gt;B&gt;D give list [D,
        /// B, A] and old chain [C, B, A]. Only C exits, then A, B and D enter in that order, so
        /// shared groups still get GroupEnterAction again.
        /// </summary>
        internal static void DidSceneChange(SceneResDm newDm, SceneResDm oldDm)
        {
            var list = GetParentList(newDm.parent);

            if (oldDm != null)
            {
                var oldParents = GetParentList(oldDm.parent);
                foreach (var parent in oldParents)
                {
                    if (!list.Contains(parent))
                    {
                        parent.GroupExitAction();
                    }
                }
            }

            // Walks backwards because GetParentList puts the nearest group first, so entering runs
            // from root to leaf.
            for (var i = list.Count - 1; i >= 0; i--)
            {
                var parent = list[i];
                parent.GroupEnterAction();
            }
        }

        /// <summary>
        /// Returns root and its ancestors, nearest first; a null root gives an empty list.
        /// </summary>
        static List<SceneGroupDm> GetParentList(SceneGroupDm root)
        {
            var list = new List<SceneGroupDm>();
            var loop = root;
            while (loop != null)
            {
                list.Add(loop);
                loop = loop.parent;
            }

            return list;
        }

        public static void AddListeners()
        {
            AddLmsListeners();
            AddGameListeners();
        }

        static void AddLmsListeners()
        {
            var lmsGroups = ResManager.ins.dm.sceneTree.GetAllLmsGroups();
            foreach (var lmsGroup in lmsGroups)
            {
                lmsGroup.onEnter += delegate (SceneGroupDm target)
                {
                    // Skips re-initialising when the same LMS is already loaded, but analytics
                    // still record the start.
                    if (LmsDataService.ins.currLmsName != target.name)
                        LmsDataService.ins.InitLmsDm(target.name);

                    RallarexLmsAnalytics.OnLmsStart(target);
                };

                lmsGroup.onExit += delegate (SceneGroupDm target)
                {
                    LmsDataService.ins.ClearCurrent();
                    RallarexLmsAnalytics.OnLmsExit(target);
                };
            }
        }

        static void AddGameListeners()
        {
            var games = ResManager.ins.dm.sceneTree.GetAllGameGroups();
            foreach (var group in games)
            {
                group.onEnter += delegate (SceneGroupDm target)
                {
                    var gameName = group.name;
                    Dm.CGReg.ins.WillGameStart(gameName);

                    var parser = GameXmlParserFactory.CreateParser(gameName);
                    RallarexGameAnalytics.OnGameStart(target);

                    // A game without a parser still gets WillGameStart and start analytics, but no
                    // current game model is set.
                    if (parser != null)
                    {
                        GameAbsDm.SetCurrentDm(parser.Parse(group));
                    }
                };

                group.onExit += delegate (SceneGroupDm target)
                {
                    Dm.CGReg.ins.WillGameExit();
                    GameAbsDm.ClearCurrent();
                    RallarexGameAnalytics.OnGameExit(target);
                };
            }
        }
    }
}
