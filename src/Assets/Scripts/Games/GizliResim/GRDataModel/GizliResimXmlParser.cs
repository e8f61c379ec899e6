/*
 * Builds GizliResimDm from an XML text asset. Parse loads the asset through ResManager, and
 * ParseXmlData turns each soru element under the sorular root into a GizliResimStageModel with
 * three image names and a list of point regions. Parse then applies the group settings through
 * InitializeDataParams.
 */
using System.Xml;
using App.EvneMex;
using App.Dm;
using Assets.Scripts.Common.Extensions;
using Assets.Scripts.Games.Common.GameModel.GameXml;
using UnityEngine;

namespace Assets.Scripts.Games.GizliResim.GRDataModel
{
    public class GizliResimXmlParser : GameDataParserBase<GizliResimDm>
    {
        public override Common.GameModel.GameAbsDm Parse(SceneGroupDm groupDm)
        {
            var xml = ResManager.ins.LoadAsset<TextAsset>("gizliResim", "game_gizli_resim");
            var dm = ParseXmlData(xml.text);
            InitializeDataParams(dm, groupDm);
            return dm;
        }


        public override GizliResimDm ParseXmlData(string xmlData)
        {
            var doc = new XmlDocument();
            doc.LoadXml(xmlData);
            var dm = new GizliResimDm(); 
            
            XmlNodeList nodes = doc.SelectNodes("/sorular/soru");


            int nodeCount = nodes.Count;

            // Read once before the loop; when CGReg.ins.currentGameReg is set, each stage gets the
            // GetLevelReg entry for its own index.
            var gameReg = CGReg.ins.currentGameReg;
            for (int i = 0; i < nodeCount; i++)
            {
                XmlNode itemNode = nodes[i];
                string controlImgInstance = itemNode.Attributes["kontrolInstance"].Value;
                string cevapInstance = itemNode.Attributes["cevapInstance"].Value;
                // soruInstance serves as both the empty image and the stage icon.
                string soruInstance = itemNode.Attributes["soruInstance"].Value;

                var gizliResimStageModel = new GizliResimStageModel
                {
                    controlImg = controlImgInstance,
                    emptyImg = soruInstance,
                    sampleImg = cevapInstance,
                    iconName = soruInstance,
                    index = i,
                };

                if (gameReg != null)
                    gizliResimStageModel.reg = gameReg.GetLevelReg(i);
                // The stage is added before its regions are read; the region list is filled
                // afterwards on the same object.
                dm.stageList.Add(gizliResimStageModel);

                XmlNodeList regionNodeList = itemNode.SelectNodes("region");
                int regionNodeCount = regionNodeList.Count;
                gizliResimStageModel.regionsList = new System.Collections.Generic.List<GizliResimStageModel.GRRegion>();
                for (int j = 0; j < regionNodeCount; j++)
                {
                    XmlNode regionNode = regionNodeList[j];
                    GizliResimStageModel.GRRegion grRegion = new GizliResimStageModel.GRRegion
                    {
                        x = regionNode.Attributes["x"].Int32Value(0),
                        y = regionNode.Attributes["y"].Int32Value(0),
                        found = false
                    };
                    // y is flipped against 600, so a region at y 150 is stored at 450; x is kept
                    // as read.
                    grRegion.y = 600 - grRegion.y;

                    gizliResimStageModel.regionsList.Add(grRegion);
                }
            }
            return dm;

        }
    }
}
