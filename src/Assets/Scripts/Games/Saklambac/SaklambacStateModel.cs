/*
 * Holds one stage's image names and its parts, and picks the subset of parts the player must find
 * in a round.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Games.Common.GameModel.LevelModel;
using UnityEngine;

namespace Assets.Scripts.Games.Saklambac
{
    public class SaklambacStateModel : LevelItemModel
    {
        public string emptyImg;
        public string sampleImg;
        public string controlImg;
        public string fillImg;

        public List<SaklambacPartModel> parts;
        public List<SaklambacPartModel> selectedParts;

        public SaklambacStateModel()
        {
            parts = new List<SaklambacPartModel>();
            selectedParts = new List<SaklambacPartModel>();
        }

        public List<SaklambacPartModel> GetNotFoundParts()
        {
            // Only parts chosen by PrepareStateModel are considered.
            return selectedParts.Where(x => !x.found).ToList();
        }

        /// <summary>
        /// Resets every part, then picks up to five distinct parts at random in pick order.
        /// </summary>
        public void PrepareStateModel()
        {
            foreach (var part in parts)
            {
                part.found = false;
                part.statePartIndex = 0;
            }

            selectedParts = new List<SaklambacPartModel>();
            // 5 parcayi yapmamiz gerekiyor normalde.
            while (selectedParts.Count < Mathf.Min(5, parts.Count))
            {
                // Repeats are rejected and redrawn, so with exactly five parts the last pick can
                // take several draws.
                var step = Random.Range(0, parts.Count);
                var curr = parts[step];
                if (!selectedParts.Contains(curr))
                {
                    // Records pick order, from 0 for the first selected part up to 4.
                    curr.statePartIndex = selectedParts.Count;
                    selectedParts.Add(curr);
                }
            }
        }
    }
}
