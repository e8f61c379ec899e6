/*
 * Spawns falling-egg objects at random spots above the top of the camera view, each kind on its
 * own timer. Awake builds one EggTimerDm per egg kind, and Restart re-arms them and turns
 * generation on. Each frame, Update advances every timer by the frame time and spawns that kind
 * whenever its Tick returns true. OnTimeOut turns generation off again, so no egg appears until
 * Restart has run.
 */
using System.Collections.Generic;
using Assets.Scripts.Common.CommonComps.PrefabProvider;
using Assets.Scripts.Common.Belnovio;
using Assets.Scripts.Common.Utils.Display;
using Assets.Scripts.Games.EggCatching.GameDm;
using Common.Extensions;
using UnityEngine;

namespace Assets.Scripts.Games.EggCatching
{
    public class EggCatchingEggGenerator : MonoBehaviour
    {
        public BasePrefabProvider prefabProvider;
        public List<string> scoreEggsNames;
        public const string timeEggName = "timeEgg";
        public const string mineEggName = "f2u_EggAnimMayin";
        public const string rottenEggName = "f2u_EggAnimCuruk";

        [HideInInspector] private List<EggTimerDm> timerList;


        public bool generateFlag = false;

        void Awake()
        {
            // Overwrites, on every Awake, any list assigned in the inspector.
            scoreEggsNames = new List<string>
            {
                "f2u_EggAnim_1",
                "f2u_EggAnim_2",
                "f2u_EggAnim_3",
                "f2u_EggAnim_4",
                "f2u_EggAnim_5",
                "f2u_EggAnim_6"
            };

            // Nine timers result: the six score eggs share a 2 to 11 range, followed by rotten (6
            // to 12), mine (7 to 12) and time (4 to 10) entries.
            timerList = new List<EggTimerDm>();
            foreach (var eggName in scoreEggsNames)
            {
                var item = new EggTimerDm
                {
                    maxTimeLenth = 11,
                    minTimeLenth = 2,
                    name = eggName
                };
                timerList.Add(item);
            }

            timerList.Add(new EggTimerDm() { name = rottenEggName, minTimeLenth = 6, maxTimeLenth = 12 });
            timerList.Add(new EggTimerDm() { name = mineEggName, minTimeLenth = 7, maxTimeLenth = 12 });
            timerList.Add(new EggTimerDm() { name = timeEggName, minTimeLenth = 4, maxTimeLenth = 10 });
            foreach (var item in timerList)
            {
                item.ResetTimer();
            }
        }

        public void Restart()
        {
            generateFlag = true;
            foreach (var timerDm in timerList)
            {
                timerDm.RestartAction();
            }
            // Runs after every RestartAction call, so it overrides the length just set on one
            // entry chosen by PickRandom and gives that kind a very short first length.
            timerList.PickRandom().timeLength = 0.1f;
        }

        void Update()
        {
            if (generateFlag)
            {
                var dTime = Time.deltaTime;

                foreach (var item in timerList)
                {
                    // Several timers can come due in the same frame, and each one spawns its own
                    // egg.
                    bool result = item.Tick(dTime);
                    if (result)
                    {
                        var eggName = item.name;
                        SpawnEgg(eggName);
                    }
                }
            }
        }

        GameObject SpawnEgg(string eggName)
        {
            var item = prefabProvider.Create(eggName, transform);
            item.gameObject.SetActive(true);
            // Viewport x of 0.1 to 0.9 keeps eggs off the side edges, and y of 1.2 to 1.5 lies
            // above the top of the view; the resulting world z is then forced to 0.
            var viewPortPoint = new Vector3(Random.Range(0.1f, 0.9f), Random.Range(1.2f, 1.5f));
            var pos = cam.ViewportToWorldPoint(viewPortPoint);
            pos.z = 0;
            item.transform.position = pos;
            return item;
        }

        public void OnTimeOut()
        {
            generateFlag = false;
        }

        /// <summary>
        /// Resolved through the play scene's static instance on every access, so
        /// EggCatchingPlayScene.instance must be set whenever an egg spawns.
        /// </summary>
        public Camera cam
        {
            get
            {
                return EggCatchingPlayScene.instance.cam;
            }
        }
    }
}
