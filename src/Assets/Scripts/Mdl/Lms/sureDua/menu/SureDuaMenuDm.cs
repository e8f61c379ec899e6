/*
 * Builds a menu model with three category models, one each for sureler, dualar and asirler, each
 * created from its own key string. The constructor also reads the chapter list of the loaded LMS
 * tree.
 */
using Assets.Scripts.Mdl.Lms.Services;
using Assets.Scripts.Mdl.Lms.sureDua.SureDuaModel;
using Lms.Dm;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Text = TMPro.TextMeshProUGUI;

namespace Assets.Scripts.Mdl.Lms.sureDua.menu
{
    public class SureDuaMenuDm
    {
        public SureDuaCatDm sureler;
        public SureDuaCatDm dualar;
        public SureDuaCatDm asirler;
        public SureDuaMenuDm()
        {
            sureler = new SureDuaCatDm("sureler");
            dualar = new SureDuaCatDm("dualar");
            asirler = new SureDuaCatDm("asirler");
            // Reads the loaded tree's chapter list, so LmsDataService.ins.treeDm must already be
            // set before this constructor runs.
            var list = LmsDataService.ins.treeDm.chapters;
        }
    }
}
