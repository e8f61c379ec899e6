/*
 * Builds the game model from level XML. Parse loads the KediFareLevelData text asset from the
 * game_kedifare_data bundle, passes its text to ParseXmlData, then applies InitializeDataParams
 * with the scene group. ParseXmlData turns each /main/levels/level node into a stage whose index
 * is its position, marks every stage accessible, and registers the result as the current model.
 */
using System.Xml;
using App.EvneMex;
using App.Dm;
using Assets.Scripts.Common.Extensions;
using Assets.Scripts.Games.Common;
using Assets.Scripts.Games.Common.GameModel;
using Assets.Scripts.Games.Common.GameModel.GameXml;
using Assets.Scripts.Games.Common.GameModel.LevelModel;

namespace Assets.Scripts.Games.KediFare
{
    public class KediFareXmlParser : GameDataParserBase<KediFareGameDm>
    {
        public override GameAbsDm Parse(SceneGroupDm groupDm)
        {
            var levels = ResManager.ins.LoadAsset<UnityEngine.TextAsset>("KediFareLevelData", "game_kedifare_data");

            UnityEngine.Debug.Log("xml yüklendi");
            UnityEngine.Debug.Log(levels);

            KediFareGameDm result = ParseXmlData(levels.text);
            InitializeDataParams(result, groupDm);
            
            return result;
        }
        
        
        public override KediFareGameDm ParseXmlData(string xmlData)
        {
            var xmlDoc = new XmlDocument();
            // With no resolver, LoadXml does not fetch external DTDs or entities that the document
            // names.
            xmlDoc.XmlResolver = null;
            xmlDoc.LoadXml(xmlData);

            var model = new KediFareGameDm();

            var levelNodes = xmlDoc.SelectNodes("/main/levels/level");
            var levelCount = levelNodes.Count;
            var gameReg = CGReg.ins.currentGameReg;
            for (int i = 0; i < levelCount; i++)
            {
                var levelNode = levelNodes[i];
                var stageModel = new KediFareGameStageDm();
                // catCount feeds the skill-coin multiplier in KediFareGameManager.GameOver.
                stageModel.catCount = levelNode.Attributes["catCount"].Int32Value(0);
                
                stageModel.accessible = true;
                
                stageModel.index = i;
                stageModel.iconName = "mouse1";
                // Registry entries are attached only when a current game registry exists, and the
                // first level is unlocked regardless of its saved value.
                if (gameReg != null)
                {
                    stageModel.reg = gameReg.GetLevelReg(i);
                    if (stageModel.index == 0)
                    {
                        stageModel.reg.locked = false;
                    }
                }
                
                model.stageList.Add(stageModel);
            }
            
            GameAbsDm.SetCurrentDm(model);
            
            GameAbsDm.SetCurrentDm(model);
            return model;
        }    
}

}
