using System.Xml;
using App.EvneMex;
using App.Dm;
using Assets.Scripts.Common.Extensions;
using Assets.Scripts.Games.Common.GameModel;
using Assets.Scripts.Games.Common.GameModel.GameXml;
using UnityEngine;

namespace Assets.Scripts.Games.Golf
{
    /// <summary>
    /// Builds the golf game's level list from the level XML in the game's data bundle, one stage
    /// per level node, like the other level-prefab games.
    /// </summary>
    public class GolfXmlParser : GameDataParserBase<GolfGameDm>
    {
        public override GameAbsDm Parse(SceneGroupDm groupDm)
        {
            var textAsset = ResManager.ins.LoadAsset<TextAsset>("GolfLevelData", "game_golf_data");
            var dm = ParseXmlData(textAsset.text);
            InitializeDataParams(dm, groupDm);
            return dm;
        }

        public override GolfGameDm ParseXmlData(string xmlData)
        {
            var doc = new XmlDocument();
            doc.XmlResolver = null;
            doc.LoadXml(xmlData);
            var dm = new GolfGameDm();

            XmlNodeList levelNodes = doc.SelectNodes("/main/levels/level");
            GameRegDm gameReg = CGReg.ins.currentGameReg;
            for (int i = 0; i < levelNodes.Count; i++)
            {
                var stageDm = new GolfGameStageDm
                {
                    accessible = true,
                    index = i,
                    // The level node names its menu icon; without the attribute the icon stays null.
                    iconName = levelNodes[i].Attributes["icon"].ValueNN()
                };
                if (gameReg != null)
                {
                    stageDm.reg = gameReg.GetLevelReg(i);
                    // The first level is always unlocked.
                    if (stageDm.index == 0)
                    {
                        stageDm.reg.locked = false;
                    }
                }

                dm.stageList.Add(stageDm);
            }

            return dm;
        }
    }
}
