/*
 * Builds the maze model from the labirent XML text asset in the game_labirent bundle. Parse loads
 * the text, ParseXmlData turns each soru element into a stage, and InitializeDataParams then
 * applies the scene group data. ParseXmlData registers the new model as current before filling it,
 * sorts the stages by difficulty and makes the easiest one the current level.
 */
using System.Linq;
using System.Xml;
using App.EvneMex;
using App.Dm;
using Assets.Scripts.Common.Extensions;
using Assets.Scripts.Games.Common.GameModel;
using Assets.Scripts.Games.Common.GameModel.GameXml;
using UnityEngine;

namespace Assets.Scripts.Games.Labirent.LabirentModel
{
    public class LabirentXmlParser : GameDataParserBase<LabirentDm>
    {
        public override GameAbsDm Parse(SceneGroupDm groupDm)
        {
            TextAsset testAsset = ResManager.ins.LoadAsset<TextAsset>(new BundleFileNamePair() { name = "labirent", bundleName = "game_labirent" });
            var data = ParseXmlData(testAsset.text);
            InitializeDataParams(data, groupDm);
            return data;
        }

        public override LabirentDm ParseAs(SceneGroupDm groupDm = null)
        {
            return (LabirentDm) Parse(groupDm);
        }

        public override LabirentDm ParseXmlData(string xmlData)
        {
            LabirentDm model = new LabirentDm();
            model.gameName = SceneName.Labirent.ToString();
            // Registering here makes even a plain ParseAs call replace the current model.
            GameAbsDm.SetCurrentDm(model);
            XmlDocument xmlDocument = new XmlDocument();
            xmlDocument.XmlResolver = null;
            xmlDocument.LoadXml(xmlData);
            string xPath = "//sorular/soru";
            XmlNodeList xNodeList = xmlDocument.SelectNodes(xPath);
            int i, count = xNodeList.Count;
            for (i = 0; i < count; i++)
            {
                XmlNode xml = xNodeList[i];
                int lvlSeviye = xml.Attributes["seviye"].Int32Value();
                int startX = xml.Attributes["startX"].Int32Value();
                int startY = xml.Attributes["startY"].Int32Value();
                int endX = xml.Attributes["endX"].Int32Value();
                int endY = xml.Attributes["endY"].Int32Value();
                // Attributes returns null for a missing name, so a soru without soruPath or
                // cevapPath throws at .Value.
                string path1 = xml.Attributes["soruPath"].Value;
                string path2 = xml.Attributes["cevapPath"].Value;
                // index keeps the document position, so after sorting the position writer can
                // still find this stage's element by index.
                var lvl = new LabirentStageDm() { index = i };
                lvl.startX = startX; 
                lvl.startY = startY; 
                lvl.endX = endX; 
                lvl.endY = endY;
                lvl.diff = lvlSeviye;
                lvl.startColor = GetColor(xml.Attributes["startColor"].Value); 
                lvl.endColor = GetColor(xml.Attributes["endColor"].Value); 
                lvl.wallColor = GetColor(xml.Attributes["wallColor"].Value); 
                lvl.pathColor = GetColor(xml.Attributes["pathColor"].Value); 
                // All image names derive from soruPath: a value of maze3 gives thumb_maze3 and
                // maze3_cozum.
                lvl.iconName = "thumb_" + path1;
                lvl.stageImg = path1;
                lvl.answerImg = path1 + "_cozum";
                model.stageList.Add(lvl);
            }
            // OrderBy is stable, so stages with equal difficulty keep document order; with no soru
            // elements First throws InvalidOperationException.
            model.stageList = model.stageList.OrderBy(x => x.diff).ToList();
            model.currentLevel = model.stageList.First();

            return model;
        }

    }
}
