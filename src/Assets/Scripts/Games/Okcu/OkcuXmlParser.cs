/*
 * Builds the archery game data from the level XML in the game_okcu_data bundle. Parse loads the
 * text asset and hands it to ParseXmlData, which turns each level node into a stage; the base
 * class then fills in the group parameters.
 */
using Assets.Scripts.Common.Extensions;
using Assets.Scripts.Games.Common.GameModel;
using Assets.Scripts.Games.Common.GameModel.GameXml;
using System.Xml;
using UnityEngine;
using App.EvneMex;
using App.Dm;

namespace Assets.Scripts.Games.Okcu
{
    public class OkcuXmlParser : GameDataParserBase<OkcuGameDm>
    {
        public override GameAbsDm Parse(SceneGroupDm groupDm)
        {

            TextAsset xmlTextFile = ResManager.ins.LoadAsset<TextAsset>("OkcuLevelData", "game_okcu_data");
            Debug.Log($"xml yüklendi");
            Debug.Log(xmlTextFile);

            OkcuGameDm gameDm = ParseXmlData(xmlTextFile.text);
            InitializeDataParams(gameDm, groupDm);

            return gameDm;
        }

        public override OkcuGameDm ParseXmlData(string xmlData)
        {
            XmlDocument xmlDocument = new XmlDocument();
            xmlDocument.LoadXml(xmlData);

            OkcuGameDm gameDm = new OkcuGameDm();

            // Stages are indexed by their order under /main/levels; an empty list yields a game
            // with no stages.
            XmlNodeList levelNodeList = xmlDocument.SelectNodes("/main/levels/level");
            int levelCount = levelNodeList.Count;
            
            GameRegDm gameReg = CGReg.ins.currentGameReg;


            for (int i = 0; i < levelCount; i++)
            {

                XmlNode levelNode = levelNodeList[i];

                OkcuGameStageDm stageModel = new OkcuGameStageDm();
                stageModel.accessible = true;
                stageModel.index = i;
                stageModel.name = levelNode.Attributes["name"].GetStringVal();
                stageModel.levelPrefab = levelNode.Attributes["levelPrefab"].GetStringVal();
                // The icon attribute goes into iconName, not the icon field.
                stageModel.iconName = levelNode.Attributes["icon"].GetStringVal();
                stageModel.timeLimit = levelNode.Attributes["timeLimit"].Int32Value(0);
                // With a saved registry, each stage is tied to its record by index and unlocked,
                // so every parsed level is playable.
                if (gameReg != null)
                {
                    stageModel.reg = gameReg.GetLevelReg(i);
                    stageModel.reg.locked = false;
                }

                gameDm.stageList.Add(stageModel);
            }

            GameAbsDm.SetCurrentDm(gameDm);
            GameAbsDm.SetCurrentDm(gameDm);

            return gameDm;
        }
    }
}
