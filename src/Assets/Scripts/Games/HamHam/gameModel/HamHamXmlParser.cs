/*
 * Builds the game model from an XML asset, making one HamHamStageDm for each level element. For
 * each level it reads endScore, fishRunRadius and an optional speedScale. It then fills the three
 * sub-stages' fish counts from the elements fishSpecie1 to fishSpecie4, each followed by the
 * suffix A, B or C. After that it computes each stage's maximum score. Finally it makes the first
 * stage current and registers the model globally.
 */
using System;
using System.Globalization;
using System.Xml;
using UnityEngine;
using System.Linq;
using Assets.Scripts.Games.HamHam;
using Assets.Scripts.Games.HamHam.playObjects;
using Assets.Scripts.Games.Common.GameModel;

namespace Assets.Scripts.Games.HamHam.gameModel
{
    public class HamHamXmlParser
    {
        public HamHamDm CreateDm(TextAsset ta)
        {
            // Suffix k belongs to sub-stage k: A is sub-stage 0, B is 1 and C is 2.
            var dif = new string[] { "A", "B", "C" };
            var xmlText = ta.text;
            HamHamDm dm = new HamHamDm();

            var doc = new XmlDocument();
            // With no resolver, external DTDs or entities are not fetched while the text loads.
            doc.XmlResolver = null;
            doc.LoadXml(xmlText);
            

            var levelNodeList = doc.DocumentElement.SelectNodes("level");

            for (int i = 0; i < levelNodeList.Count; i++)
            {
                XmlNode node = levelNodeList[i];
                var itemDm = new HamHamStageDm();
                itemDm.index = i;
                dm.stageList.Add(itemDm);

                // A missing element makes SelectSingleNode return null, so this throws; the
                // integer is parsed with the current culture, unlike the float values read below.
                itemDm.endScore = int.Parse(node.SelectSingleNode("endScore").InnerText);
                // The value is read as a percentage added to 1; for example, 25 gives 1.25.
                itemDm.fishRunRadius = 1+float.Parse(node.SelectSingleNode("fishRunRadius").InnerText, NumberStyles.Any, CultureInfo.InvariantCulture)/100;

                // The value 10 is used only when the element is missing or empty; if the text is
                // present but does not parse, TryParse writes 0.
                float playSpeed = 10f;

                var playSpeedNode =  node.SelectSingleNode("speedScale");
                if (playSpeedNode != null && !string.IsNullOrEmpty(playSpeedNode.InnerText))
                {
                    float.TryParse(playSpeedNode.InnerText, NumberStyles.Any, CultureInfo.InvariantCulture, out playSpeed);
                }

                itemDm.speedScale = playSpeed;

                for (int k = 0; k < dif.Length; k++)
                {
                    var difNote = dif[k];
                    var subStage = itemDm.subStages[k];

                    // The numbers map to species: 1 is Shark, 2 is GreenFish and 3 is PurpleFish,
                    // while 4 is split between red and yellow fish.
                    for (int j = 1; j < 5; j++)
                    {
                        var name = "fishSpecie" + j + difNote;

                        var fishIndex = int.Parse(node.SelectSingleNode(name).InnerText, NumberStyles.Any, CultureInfo.InvariantCulture);

                        if(j == 4)
                        {
                            // Sub-stage A always gets at least 18 red and yellow fish combined.
                            if(fishIndex<18 && k==0)
                            {
                                fishIndex = 18;
                            }

                            // The integer Random.Range excludes its maximum, so for n fish the red
                            // count lies from 1 to n−2 and yellow gets the rest; with n = 18, red
                            // is 1 to 16 and yellow is 17 down to 2.
                            var redfishCount = UnityEngine.Random.Range(1, fishIndex-1);
                            var yellowFishCount = fishIndex - redfishCount;
                            subStage.fishCountMap[SeaAnimalName.YellowFish] = yellowFishCount;
                            subStage.fishCountMap[SeaAnimalName.RedFish] = redfishCount;
                        }
                        else if (j == 1)
                        {
                            subStage.fishCountMap[SeaAnimalName.Shark] = fishIndex;
                        }
                        else if (j == 2)
                        {
                            subStage.fishCountMap[SeaAnimalName.GreenFish] = fishIndex;
                        }
                        else if (j == 3)
                        {
                            subStage.fishCountMap[SeaAnimalName.PurpleFish] = fishIndex;
                        }
                    }
                }

                // This runs after all three sub-stages are filled, so maxFishEatScrore covers
                // every sub-stage.
                itemDm.CheckInitialData();
            }

            // First throws if the XML has no level elements.
            dm.SetCurrLevel(dm.stageList.First());

            GameAbsDm.SetCurrentDm(dm);
            return dm;
        }
    }
}
