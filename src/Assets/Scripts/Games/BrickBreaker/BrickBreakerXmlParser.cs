/*
 * Builds the brick-breaker game model from the XML text asset in the game's bundle, with one
 * accessible stage per level element. Each stage is linked to its saved level record when a
 * current game registry exists, and then the first stage's record is unlocked. The finished model
 * is set as the current one.
 */
using UnityEngine;
using System.Xml;
using Assets.Scripts.Games.Common.GameModel.GameXml;
using App.EvneMex;
using Assets.Scripts.Games.Common.GameModel;
using App.Dm;

namespace Assets.Scripts.Games.BrickBreaker
{
    public class BrickBreakerXmlParser : GameDataParserBase<BrickBreakerGameDm>
    {



        public override GameAbsDm Parse(SceneGroupDm groupDm)
        {
            //Load XMl File
            var xmlFile = ResManager.ins.LoadAsset<TextAsset>("BrickBreakerLevelData", "game_brick_breaker_data");
            Debug.Log("xml yüklendi");
            Debug.Log(xmlFile);
            // Parse XML data

            var dm = ParseXmlData(xmlFile.text);
            InitializeDataParams(dm, groupDm);
            return dm;

        }

        public override BrickBreakerGameDm ParseXmlData(string xmlData)
        {
            XmlDocument xmlDoc = new XmlDocument();
            // With no resolver, external resources referenced by the XML are not fetched.
            xmlDoc.XmlResolver = null;
            xmlDoc.LoadXml(xmlData);

            var stageDm = new BrickBreakerGameDm();

            XmlNodeList levelNodes = xmlDoc.SelectNodes("/main/levels/level");
            var cnt = levelNodes.Count;
            var gameReg = CGReg.ins.currentGameReg;
            // Stages are made by position: stage i gets index i, so the level count equals the
            // number of level elements.
            for (var i = 0; i < cnt; i++)
            {
                XmlNode node = levelNodes[i];

                var levelM = new BrickBreakerGameStageDm();
                levelM.accessible = true;
                levelM.index = i;
                levelM.iconName = "hulehule";
                if (gameReg!=null)
                {
                    levelM.reg = gameReg.GetLevelReg(i);
                    // Only the first level's record is forced unlocked; the rest keep their saved
                    // lock state.
                    if (levelM.index == 0)
                    {
                        levelM.reg.locked = false;
                    }
                }
                
                stageDm.stageList.Add(levelM);

            }

            GameAbsDm.SetCurrentDm(stageDm);
            GameAbsDm.SetCurrentDm(stageDm);

            return stageDm;
        }
    }
}
