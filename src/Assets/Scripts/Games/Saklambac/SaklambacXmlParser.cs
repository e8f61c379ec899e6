/*
 * Builds a SaklambacDm from XML. Parse loads the "data" text asset from the "game_saklambac"
 * bundle. ParseXmlData turns every //oyun/soru node into a SaklambacStateModel with four image
 * names and parts/part rectangles, and makes the first stage currentLevel. Per-stage registration
 * data is attached when a current game registration exists.
 */
using App.EvneMex;
using Assets.Scripts.Common.Extensions;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using UnityEngine;
using App.Dm;
using Assets.Scripts.Games.Common.GameModel.GameXml;

namespace Assets.Scripts.Games.Saklambac
{
    public class SaklambacXmlParser : GameDataParserBase<SaklambacDm>
    {
        public override Assets.Scripts.Games.Common.GameModel.GameAbsDm Parse(SceneGroupDm groupDm)
        {
            var textAsset =
                ResManager.ins.LoadAsset<TextAsset>(new BundleFileNamePair { name = "data", bundleName = "game_saklambac" });
            var dataDm = ParseXmlData(textAsset.text);
            InitializeDataParams(dataDm, groupDm);
            return dataDm;
        }

        public override SaklambacDm ParseAs(SceneGroupDm groupDm = null)
        {
            // The cast holds because Parse returns the SaklambacDm built by ParseXmlData.
            return (SaklambacDm) Parse(groupDm);
        }

        public override SaklambacDm ParseXmlData(string xmlData)
        {
            var dm = new SaklambacDm()
            {
                stageList = ParseStagesXml(xmlData)
            };

            // First throws InvalidOperationException when the XML has no soru nodes.
            dm.currentLevel = dm.stageList.First();
            return dm;
        }

        public List<SaklambacStateModel> ParseStagesXml(string xmlData)
        {
            GameRegDm reg = CGReg.ins.currentGameReg;

            var settingModels = new List<SaklambacStateModel>();

            var xmlDoc = new XmlDocument();
            xmlDoc.LoadXml(xmlData);

            const string prefixXpath = "//oyun/soru";

            // show stages
            var xmlNodeList2 = xmlDoc.SelectNodes(prefixXpath);
            for (var stageIndex = 0; stageIndex < xmlNodeList2.Count; stageIndex++)
            {
                var node = xmlNodeList2[stageIndex];

                var settingModel =
                    new SaklambacStateModel
                    {
                        index = stageIndex,
                    };

                settingModels.Add(settingModel);

                // A missing attribute makes the indexer return null, so .Value throws
                // NullReferenceException for any of these four.
                settingModel.controlImg = node.Attributes["controlImg"].Value;
                settingModel.sampleImg = node.Attributes["sampleImg"].Value;
                settingModel.emptyImg = node.Attributes["emptyImg"].Value;
                settingModel.fillImg = node.Attributes["fillImg"].Value;

                settingModel.iconName = $"thumb_Saklambac";
                // Zero-padded stage number: index 0 gives "01" and index 9 gives "10". The name is
                // then replaced by emptyImg, which is the value kept.
                var stageNumberStr = stageIndex < 9 ? "0" : "";
                stageNumberStr += (stageIndex + 1).ToString();
                settingModel.iconName += stageNumberStr;
                settingModel.iconName = settingModel.emptyImg;

                var xmlNodeList = node.SelectNodes("parts/part");
                for (int i = 0; i < xmlNodeList.Count; i++)
                {
                    var itemNode = xmlNodeList[i];

                    var partModel = new SaklambacPartModel();
                    partModel.x1 = itemNode.Attributes["x1"].Int32Value(0);
                    partModel.x2 = itemNode.Attributes["x2"].Int32Value(0);
                    // Y values are mirrored about 600, so y1 = 100 becomes 500 and y1 = 600
                    // becomes 0.
                    partModel.y1 = 600 - itemNode.Attributes["y1"].Int32Value(0);
                    partModel.y2 = 600 - itemNode.Attributes["y2"].Int32Value(0);
                    // The index is the part's position within its soru node.
                    partModel.index = i;
                    settingModel.parts.Add(partModel);
                }

                if (reg != null)
                {
                    // Registration is looked up by the zero-based stage index.
                    settingModel.reg = reg.GetLevelReg(stageIndex);
                }
            }

            return settingModels;
        }
    }
}
