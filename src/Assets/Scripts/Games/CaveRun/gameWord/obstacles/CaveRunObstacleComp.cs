/*
 * Two parts of cave-run obstacles: CaveRunObstacleComp switches the character into its configured
 * state on trigger contact, and CaveRunObstacleHelper places random obstacles on a path bundle's
 * blocks when constructed. The helper's obstacle budget grows with the stage, is capped at half
 * the block count, and is zero for bundle index 0 and for the first 5 seconds of stage 1. Placed
 * obstacles are marked in allocationArr by block index.
 */
using System;
using UnityEngine;
using Assets.Scripts.Common.CommonComps.PrefabProvider;
using Assets.Scripts.Games.CaveRun.gameModel;
using DG.Tweening;
using Common.Extensions;
using System.Collections.Generic;
using System.Linq;

namespace Assets.Scripts.Games.CaveRun.gameWord.obstacles
{
    public class CaveRunObstacleComp : MonoBehaviour
    {

        void Start()
        {

        }

        void OnCollisionEnter2D(Collision2D collision)
        {

        }

        void OnTriggerEnter2D(Collider2D collision)
        {
            // Only the character, matched by name, is affected; the new state comes from
            // switchState as set on the prefab.
            if (collision.gameObject.name == CaveRunPlayScene.ins.character.name)
            {
                var ch = CaveRunPlayScene.ins.character;
                ch.SetState(switchState);
            }
        }

        public CaveRunCharState switchState;
    }

    public class CaveRunObstacleHelper
    {
        private CaveRunPathBlockBundle blockBundle;
        private string[] obstacleNames = new string[] {"ice_floor", "water_floor","f2u_cr_volcano", "water_rock_1", "water_rock_2"}; 
        public CaveRunObstacleHelper(CaveRunPathBlockBundle blockBundle, int bundleIndex)
        {
            this.blockBundle = blockBundle;
            var stgD = CaveRunPlayScene.ins.stageDm;
            allocationArr = new int[blockBundle.blocks.Count];
            for (var i = 0; i < allocationArr.Count(); i++) allocationArr[i] = 0;
            int fst = 1, sec = 0; 
            // sec bounds the obstacle count: 0 places none, stage 1 after 5 seconds gives 1, and
            // later stages use the stage index.
            if(stgD.stageIndex==1 && stgD.playingTime < 5f) sec = 0;
            else if (stgD.stageIndex == 1 && stgD.playingTime > 5f)
            {
                sec = 1;
            }
            else sec = stgD.stageIndex;
            if(sec > blockBundle.blocks.Count / 2) 
            {
                sec = blockBundle.blocks.Count / 2;
            }

            if(bundleIndex == 0)
            {
                sec = 0;
            }
            if (sec != 0)
            {
                    // Integer Range excludes its upper bound, so with 10 blocks at stage 4 the
                    // count is 1 to 3.
                    var obsCount = UnityEngine.Random.Range(fst, sec); 
                    if (obsCount != 0) CreateRandomObstacles(obsCount);
            }
        }

        /// <summary>
        /// One entry per block, 1 where an obstacle was placed and 0 elsewhere.
        /// </summary>
        public int[] allocationArr;

        private void CreateRandomObstacles(int obsCount)
        {
            var prvSelections = new List<int>();
            var blockCount = blockBundle.blocks.Count;
            var pp = CaveRunPlayScene.ins.prefabProvider;
            for (var i = 0; i < obsCount; i++)
            {
                int boxSel = UnityEngine.Random.Range(0, blockCount - 1);
                // Redraws until an unused block is found, so no block gets two obstacles.
                while (prvSelections.IndexOf(boxSel) > -1)
                    {
                        
                        boxSel = UnityEngine.Random.Range(0, blockCount - 1);
                    }
                    
                prvSelections.Add(boxSel);
                var obsName = obstacleNames.PickRandom();
                var obsNxtBlock = blockBundle.blocks[boxSel];
                var obs = pp.Create(obsName, blockBundle.transform);
                obs.gameObject.SetActive(true);
                // Obstacles sit on top of the block, lowered by type: with blockHeight 2 the
                // offset is 0.4 for ice, 0.6 for water, 0.8 for volcano and 1.0 for rocks.
                float extr = blockBundle.blockHeight / 2;
                if (obsName == "ice_floor")
                {
                    extr -= 0.6f;
                }
                else if (obsName == "water_floor")
                {
                    extr -= 0.4f;
                }
                else if (obsName == "f2u_cr_volcano")
                {
                    extr -= 0.2f;
                }
                allocationArr[boxSel] = 1;
                obs.transform.position = obsNxtBlock.transform.position + new Vector3(0, extr, 0);
            }
        }

        public void Destroy()
        {
            blockBundle = null;
        }
    }
}
