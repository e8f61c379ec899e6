/*
 * Runs a repeating timer that Tick reports as firing by returning true. After each fire,
 * ResetTimer draws a new random length between the minimum and maximum. A positive limitCount
 * drops by one per fire. A negative one moves further from zero and never reaches it, so it never
 * stops. At zero, an eatable timer instead gathers scaled time in runOutTime; after 30 it fires
 * only while the fish generator holds fewer than 3 prey, and otherwise it checks again on every
 * tick. ResetTimer should be called before the first Tick, because a timeLength of 0 fires at
 * once.
 */
using Assets.Scripts.Games.HamHam;
using Assets.Scripts.Games.HamHam.gameModel;
using Assets.Scripts.Games.HamHam.playObjects;
using System;
using System.Diagnostics.Contracts;
using UnityEngine;

namespace Assets.Scripts.Games.HamHam.gameModel
{
    public class HamHamTimerDm
    {
        public string name;
        public float maxTimeLenth;
        public float minTimeLenth;
        public float timeLength;
        public float tickTime;
        public float runOutTime;
        public float timeScale = 1;
        public int limitCount;//-1 limitisiz -- 0 gibi 1 limitli
        public SeaAnimalName animalName;
        public bool eatable;
        
        
        public bool Tick(float deltaTime)
        {
            if (limitCount == 0)
            {
                if (eatable)
                {
                    runOutTime += deltaTime*timeScale;
                    if (runOutTime > 30)
                    {

                            if (HamHamPlayScene.ins.fishGenerator.GetPreyCount() < 3)
                            {
                                runOutTime = 0;
                                return true;
                            }
                           else
                            return false;
                        
                    }
                }

                return false;
            }

            tickTime += deltaTime*timeScale;
            if (tickTime >= timeLength)
            {
                limitCount--;
                ResetTimer();
                return true;
            }

            return false;
        }

        public void ResetTimer()
        {
            timeLength = UnityEngine.Random.Range(minTimeLenth, maxTimeLenth);
            tickTime = 0;
        }
    }

}
