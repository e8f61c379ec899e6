/*
 * Builds the Sapan game data from a level XML text asset. Parse loads the asset from the
 * game_sapan_data bundle, parses it and then applies the group settings through
 * InitializeDataParams. ParseXmlData makes every level accessible, attaches saved level records
 * when a game registration exists, and registers the result as the current game data.
 */
using System.Xml;
using Assets.Scripts.Common.Extensions;
using Assets.Scripts.Games.Common.GameModel;
using Assets.Scripts.Games.Common.GameModel.GameXml;
using UnityEngine;
using App.EvneMex;

namespace Assets.Scripts.Games.Sapan.GameModel
{
    public class SapanXmlParser : GameDataParserBase<SapanGameDm>
    {

        public override GameAbsDm Parse(SceneGroupDm groupDm)
        {
            var levelXmlFile = ResManager.ins.LoadAsset<TextAsset>("sapanLevelData", "game_sapan_data");
            Debug.Log("xml yüklendi");
            Debug.Log(levelXmlFile);

            SapanGameDm dm = ParseXmlData(levelXmlFile.text);

            InitializeDataParams(dm, groupDm);

            return dm;
        }

        public override SapanGameDm ParseXmlData(string xmlData)
        {
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(xmlData);
            SapanGameDm dm = new SapanGameDm();



            // Creates one stage for each /main/levels/level node, in document order. Only the
            // node's time attribute is read, so numOfBalls keeps its default value.
            XmlNodeList levelItemNodes = doc.SelectNodes("/main/levels/level");
            int levelItemCount = levelItemNodes.Count;


            // This can be null, in which case the stages get no saved record and no unlock.
            var gameReg = global::App.Dm.CGReg.ins.currentGameReg;

            for (int i = 0; i < levelItemCount; i++)
            {
                var levelNode = levelItemNodes[i];
                SapanGameStageDm levelDm = new SapanGameStageDm();
                levelDm.accessible = true;
                levelDm.index = i;
                // Every stage gets the same icon name.
                levelDm.iconName = "clipart1101727";
                levelDm.time = levelNode.Attributes["time"].Int32Value();
                if (gameReg != null)
                {
                    levelDm.reg = gameReg.GetLevelReg(i);
                    // The first stage's saved record is always unlocked, whatever was stored.
                    if (levelDm.index == 0)
                    {
                        levelDm.reg.locked = false;
                    }
                }

                dm.stageList.Add(levelDm);
            }

            // The result becomes current here, so it is visible even before Parse runs
            // InitializeDataParams.
            GameAbsDm.SetCurrentDm(dm);
            GameAbsDm.SetCurrentDm(dm);
            dm.foo = "test";
            return dm;
        }


       
    }
}
