/*
 * Holds the question set as categories, each split into difficulty groups of questions. The
 * classes are Serializable with public fields, so JsonUtility can read and write them. GetCat and
 * GetDiffGroup look up by name or difficulty and append an empty entry when nothing matches, so a
 * lookup can grow the list it searches.
 */
using Assets.Scripts.Common.Extensions;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Assets.Scripts.Games.cumleKurma.gameModel
{
    [Serializable]
    public class CumleKurmaDiffdm
    {

        public int difficulty;

        public List<CumleKurmaQuestionDm> questionList;
        public CumleKurmaDiffdm()
        {
            this.questionList = new List<CumleKurmaQuestionDm>();
        }
    }

    [Serializable]
    public class CumleKurmaCatDm
    {
        public string name;
        public List<CumleKurmaDiffdm> diffGroups;
        public CumleKurmaCatDm()
        {
            this.diffGroups = new List<CumleKurmaDiffdm>();
        }

        

        public CumleKurmaDiffdm GetDiffGroup(int diff)
        {
            // SingleOrDefault throws if two groups share a difficulty. A miss adds an empty group;
            // for example, GetDiffGroup(4) on a category holding only 1–3 returns a new, empty
            // group 4.
            var diffGroup = this.diffGroups.SingleOrDefault(x => x.difficulty == diff);
            if (diffGroup == null)
            {
                diffGroup = new CumleKurmaDiffdm();
                diffGroup.difficulty = diff;
                this.diffGroups.Add(diffGroup);
            }
            return diffGroup;
        }
    }


    [Serializable]
    public class CumleKurmaDm
    {
        public List<CumleKurmaCatDm> catList;
        public CumleKurmaDm()
        {
            this.catList = new List<CumleKurmaCatDm>();
        }

        public CumleKurmaCatDm GetCat(string catName) {
            var cat = this.catList.SingleOrDefault(x => x.name == catName);
            if (cat == null) {
                cat = new CumleKurmaCatDm();
                cat.name = catName;
                this.catList.Add(cat);
            }

            return cat;
        }

        public void SetCat(CumleKurmaCatDm catDm)
        {
            
        }
    }
}
