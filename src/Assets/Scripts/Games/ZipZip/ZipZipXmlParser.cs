/*
 * Builds the ZipZip game model from level XML. Parse loads the ZipZipLevelData text asset, hands
 * its text to ParseXmlData, then lets the base class fill in shared parameters. ParseXmlData turns
 * each level node into an accessible stage and registers the result as the current model.
 */
using Assets.Scripts.Common.Extensions;
using Assets.Scripts.Games.Common.GameModel;
using Assets.Scripts.Games.Common.GameModel.GameXml;
using System.Xml;
using UnityEngine;
using App.Dm;
using App.EvneMex;

namespace Assets.Scripts.Games.ZipZip
{
    public class ZipZipXmlParser : GameDataParserBase<ZipZipGameDm>
    {
        public override GameAbsDm Parse(SceneGroupDm groupDm)
        {
            var asset = ResManager.ins.LoadAsset<TextAsset>("ZipZipLevelData", "game_zipzip_data");
            Debug.Log("xml yüklendi");
            Debug.Log(asset);
            var dm = ParseXmlData(asset.text);
            InitializeDataParams(dm, groupDm);
            return dm;
        }

        public override ZipZipGameDm ParseXmlData(string xmlData)
        {
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(xmlData);
            ZipZipGameDm dm = new ZipZipGameDm();
            
            // Example: two level nodes with timeLimit 60 and 45 become stages at index 0 and 1
            // with those limits.
            var levelNodeList = doc.SelectNodes("/main/levels/level");
            int stageCount = levelNodeList.Count;
            var gameReg = CGReg.ins.currentGameReg;

            for (int i = 0; i < stageCount; i++)
            {
                var levelNode = levelNodeList[i];
                ZipZipGameStageDm stageDm = new ZipZipGameStageDm();
                stageDm.accessible = true;
                stageDm.index = i;
                
                stageDm.iconName = "erkek-kafa1";
                stageDm.timeLimit = levelNode.Attributes["timeLimit"].Int32Value();
                // Registration data is attached only when a current game registration exists, and
                // the first stage is then always unlocked.
                if (gameReg != null)
                {
                    stageDm.reg = gameReg.GetLevelReg(i);
                    if (stageDm.index == 0)
                    {
                        stageDm.reg.locked = false;
                    }
                }
                dm.stageList.Add(stageDm);
            }

            // Sets both the typed and the base current model, so either accessor returns this
            // instance.
            ZipZipGameDm.SetCurrentDm(dm);
            GameAbsDm.SetCurrentDm(dm);
            return dm;
        }
    }
}
