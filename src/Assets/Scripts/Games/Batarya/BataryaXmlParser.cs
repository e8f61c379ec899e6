/*
 * Builds the shooter's game data from the XML level list stored as BataryaLevelData in the
 * game_batarya_data bundle. Parse loads the text, ParseXmlData creates one stage per level
 * element, and InitializeDataParams is then applied with the scene group.
 */
using System.Xml;
using App.EvneMex;
using App.Dm;
using Assets.Scripts.Games.Common.GameModel;
using Assets.Scripts.Games.Common.GameModel.GameXml;
using UnityEngine;

namespace Assets.Scripts.Games.Batarya
{
    public class BataryaXmlParser : GameDataParserBase<BataryaGameDm> {

        public override GameAbsDm Parse(SceneGroupDm groupDm) {
            TextAsset xmlAsset = ResManager.ins.LoadAsset<TextAsset>("BataryaLevelData", "game_batarya_data");
    
            Debug.Log("xml yüklendi");
            Debug.Log(xmlAsset);

            BataryaGameDm dm = ParseXmlData(xmlAsset.text);
            InitializeDataParams(dm, groupDm);

 
            return dm;
        }
       
        public override BataryaGameDm ParseXmlData(string xmlData) 
        {
            XmlDocument parser = new XmlDocument();
            // A null resolver stops the parser from fetching external resources that the XML
            // refers to.
            parser.XmlResolver = null;
            parser.LoadXml(xmlData);
            var dm = new BataryaGameDm();
            // Stages follow document order, and each stage's index is its level element's
            // position.
            XmlNodeList list = parser.SelectNodes("/main/levels/level");
            int count = list.Count;
            GameRegDm gameReg = CGReg.ins.currentGameReg;
            for (int i = 0; i < count; i++) {
                XmlNode node1 = list[i];
                BataryaGameStageDm stageDm = new BataryaGameStageDm {
                    accessible = true,
                    index = i,
                    iconName = "stone"
                    
                };
                // When a game registry exists, each stage takes its level record, and the first
                // stage is always unlocked.
                if (gameReg != null) {
                    stageDm.reg = gameReg.GetLevelReg(i);
                    if (stageDm.index == 0) {
                        
                        stageDm.reg.locked = false;
                    }
                }

                dm.stageList.Add(stageDm);
            }
            GameAbsDm.SetCurrentDm(dm);
            GameAbsDm.SetCurrentDm(dm);
            return dm;
        }
    }
}
