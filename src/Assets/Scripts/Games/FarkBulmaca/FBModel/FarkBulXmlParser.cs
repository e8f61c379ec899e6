/*
 * Builds the difference game's data from XML in the game_farkbul bundle. Parse loads the
 * farkbul_data text asset and hands its text to ParseXmlData. That method creates one
 * FarkBulStageDm per soru element, with its two image names and one part per data/part child, and
 * makes the first stage current. Parse then applies the group settings through
 * InitializeDataParams.
 */
using System.Collections.Generic;
using System.Linq;
using App.EvneMex.Helpers;
using App.Dm;
using Assets.Scripts.Common.Extensions;
using Assets.Scripts.Games.Common.GameModel;
using Assets.Scripts.Games.Common.GameModel.GameXml;
using UnityEngine;
using UnityEngine.Networking;

namespace Assets.Scripts.Games.FarkBulmaca.FBModel
{
    public class FarkBulXmlParser : GameDataParserBase<FarkBulDm>
    {
        public override GameAbsDm Parse(global::App.EvneMex.SceneGroupDm groupDm)
        {
            var textResources = BundleUtils.GetBundleByName("game_farkbul");
            var xml = textResources.LoadAsset<TextAsset>("farkbul_data");
            var dm = ParseXmlData(xml.text);
            InitializeDataParams(dm, groupDm);
            return dm;
        }

        public override FarkBulDm ParseXmlData(string xmlData)
        {
            var dm = new FarkBulDm();
            dm.gameName = GameName.farkBul.ToString();

            GameAbsDm.SetCurrentDm(dm);

            var doc = new System.Xml.XmlDocument();
            doc.LoadXml(xmlData);

            string itemName = "//sorular/soru";

            System.Xml.XmlNodeList itemNodeList = doc.SelectNodes(itemName);
            int itemsCount = itemNodeList.Count;

            for (int i = 0; i < itemsCount; i++)
            {
                var itemNode = itemNodeList[i];
                int level = itemNode.Attributes["seviye"].Int32Value(0);
                var targetImgPath = itemNode.Attributes["soruPath"].Value;
                var filledImgPath = itemNode.Attributes["cevapPath"].Value;

                var stageDm = new FarkBulStageDm { index = i };
                // The soruPath image serves as both the puzzle sprite and the stage icon, while
                // cevapPath names the image that visible part patches are cropped from.
                stageDm.emptyImgName = targetImgPath;
                stageDm.filledImgName = filledImgPath;
                stageDm.iconName = targetImgPath;
                stageDm.parts = new List<FBPartModel>();
                
                var partNodeList = itemNode.SelectNodes("data/part");
                
                for (int partIndex = 0; partIndex < partNodeList.Count; partIndex++)
                {
                    var partNode = partNodeList[partIndex];
                    FBPartModel partModel = new FBPartModel();
                    partModel.x1 = GetXmlPos(partNode.Attributes["x1"]);
                    partModel.x2 = GetXmlPos(partNode.Attributes["x2"]);
                    // XML y values are flipped against IMG_HEIGHT (700), so a y1 of 120.6 rounds
                    // to 121 and is stored as 579; x values are only rounded.
                    partModel.y1 = FarkBulConstants.IMG_HEIGHT - GetXmlPos(partNode.Attributes["y1"]);
                    partModel.y2 = FarkBulConstants.IMG_HEIGHT - GetXmlPos(partNode.Attributes["y2"]);
                    // Follows document order within the soru, and FBImageView uses it to name each
                    // part view's GameObject.
                    partModel.index = partIndex;
                    stageDm.parts.Add(partModel);
                }

                dm.stageList.Add(stageDm);
            }

            // First() throws when the XML holds no soru element.
            dm.currentLevel = dm.stageList.First();
            return dm;
        }

        public int GetXmlPos(System.Xml.XmlAttribute atr)
        {
            return Mathf.RoundToInt(atr.FloatValue(0));
        }
    }
}
