using System.Linq;
using System.Xml;
using App.EvneMex;
using App.Dm;
using Assets.Scripts.Common.Extensions;
using Assets.Scripts.Games.Common.GameModel;
using Assets.Scripts.Games.Common.GameModel.GameXml;
using UnityEngine;

namespace Assets.Scripts.Games.Hafiza.HafizaModel
{
    /// <summary>
    /// Builds the memory game model from the "hafiza" text asset in the "game_hafiza" bundle: every
    /// category node (key, title) lists its cards (key, img), and every stage node names the
    /// category it draws from and its difficulty. Difficulty 1 and 2 set their own grid in
    /// PrepareStage; other difficulties use the stage's rowCount and colCount.
    /// </summary>
    public class HafizaXmlParser : GameDataParserBase<HafizaDm>
    {
        public override GameAbsDm Parse(SceneGroupDm groupDm)
        {
            var textAsset = ResManager.ins.LoadAsset<TextAsset>("hafiza", "game_hafiza");
            var dm = ParseXmlData(textAsset.text);
            InitializeDataParams(dm, groupDm);
            return dm;
        }

        public override HafizaDm ParseXmlData(string xmlData)
        {
            var doc = new XmlDocument();
            doc.LoadXml(xmlData);
            var dm = new HafizaDm();

            XmlNodeList categoryNodes = doc.SelectNodes("/root/category");
            for (int i = 0; i < categoryNodes.Count; i++)
            {
                XmlNode categoryNode = categoryNodes[i];
                var category = new HafizaCardCategory
                {
                    key = categoryNode.Attributes["key"].Value,
                    title = categoryNode.Attributes["title"].ValueNN()
                };

                XmlNodeList cardNodes = categoryNode.SelectNodes("card");
                for (int j = 0; j < cardNodes.Count; j++)
                {
                    XmlNode cardNode = cardNodes[j];
                    var imgName = cardNode.Attributes["img"].Value;
                    category.cardList.Add(new HafizaCardVM
                    {
                        key = cardNode.Attributes["key"].ValueNN(imgName),
                        imgName = imgName
                    });
                }

                dm.categories.Add(category);
            }

            GameRegDm gameReg = CGReg.ins.currentGameReg;
            XmlNodeList stageNodes = doc.SelectNodes("/root/stage");
            for (int i = 0; i < stageNodes.Count; i++)
            {
                XmlNode stageNode = stageNodes[i];
                var categoryKey = stageNode.Attributes["category"].Value;
                var stage = new HafizaStageModel
                {
                    index = i,
                    category = dm.categories.FirstOrDefault(x => x.key == categoryKey),
                    difficulty = stageNode.Attributes["difficulty"].Int32Value(1),
                    rowCount = stageNode.Attributes["rowCount"].Int32Value(0),
                    colCount = stageNode.Attributes["colCount"].Int32Value(0)
                };
                // The stage icon is its own icon attribute, else the first card of its category.
                stage.iconName = stageNode.Attributes["icon"].ValueNN(
                    stage.category != null && stage.category.cardList.Count > 0
                        ? stage.category.cardList[0].imgName
                        : null);

                if (gameReg != null)
                {
                    stage.reg = gameReg.GetLevelReg(i);
                }

                dm.stageList.Add(stage);
            }

            return dm;
        }
    }
}
