/*
 * Builds the coloring book data from an XML text asset loaded from a resource bundle. ParseXmlData
 * reads three sections in turn: palettes of hex colors, maze image names that become maze levels,
 * and question entries that become regular stages with regions and per-difficulty colors. Parse
 * then hands the result and the scene group to InitializeDataParams.
 */
using App.EvneMex;
using App.Dm;
using Assets.Scripts.Common.Extensions;
using Assets.Scripts.Games.Common.GameModel;
using Assets.Scripts.Games.Common.GameModel.GameXml;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using UnityEngine;

namespace Assets.Scripts.Games.ColoringBook.CBModel
{
    public class ColoringBookXmlParser : GameDataParserBase<ColoringBookDm>
    {
        public override GameAbsDm Parse(SceneGroupDm groupDm)
        {
            // All game data for the coloring book comes from this one text asset, found by name
            // inside its bundle.
            var sample = ResManager.ins.LoadAsset<TextAsset>(new BundleFileNamePair()
            {
                name = "data_coloring_book",
                bundleName = "game_coloring_book"
            });


            var dm = ParseXmlData(sample.text);

            this.InitializeDataParams(dm, groupDm);

            return dm;
        }
        public override ColoringBookDm ParseXmlData(string xmlData)
        {
            ColoringBookDm data = new ColoringBookDm();
            data.hasStaggeredLevels = false;
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(xmlData);

            //color
            var paList = doc.SelectNodes("//root/palette/colors");

            // Each colors node becomes one palette keyed by its position, 0 for the first, so the
            // order in the file decides which difficulty uses it.
            for (int i = 0; i < paList.Count; i++)
            {
                var item = paList[i];
                data.colorMap[i] = new List<ColoringBookDm.XColor>();

                var colorList = item.SelectNodes("PColor");

                for (int j = 0; j < colorList.Count; j++)
                {
                    var sub = colorList[j];
                    // The hex string is kept next to the parsed color because the color buttons
                    // build sprite names from it.
                    string hex = sub.Attributes["value"].Value;
                    data.colorMap[i].Add(new ColoringBookDm.XColor()
                    {
                        color = GetColor(hex),
                        hex = hex
                    });
                }
            }

            //Maze Images
            var nodeList = doc.SelectNodes("//root/mazeImages/img");
            data.mazeLevelList = new List<ColoringBookStageModel>();
            var size = nodeList.Count;
            for (int i = 0; i < size; i++)
            {
                var node = nodeList[i];
                var stageModel = new ColoringBookStageModel();
                // Maze levels are numbered from 0 in document order, apart from the regular stage
                // indexes.
                stageModel.index = i;

                var fileName = node.Attributes["name"].Value;

                // The thumbnail name is the file name with a "thumb_" prefix, e.g. "maze1" gives
                // "thumb_maze1".
                stageModel.iconName = "thumb_" + fileName;
                stageModel.imgName = fileName;

                data.mazeLevelList.Add(stageModel);
            }

            //Standart image
            var nodePath = "//root/sorular/soru";
            var nodeList2 = doc.SelectNodes(nodePath);
            var size2 = nodeList2.Count;
            var reg = CGReg.ins.currentGameReg;
            for (int i = 0; i < size2; i++)
            {
                XmlNode node = nodeList2[i];
                var imgName = node.Attributes["img"].Value;
                // Regular stages use the image itself as their icon, unlike maze levels.
                string iconName = imgName;
                var stageModel = new ColoringBookStageModel();
                stageModel.index = i;
                stageModel.iconName = iconName;
                stageModel.imgName = imgName;

                // Stored progress is attached by stage index only when a current game registry
                // exists.
                if (reg != null)
                {
                    stageModel.reg = reg.GetLevelReg(i);
                }

                var regionNodeList = node.SelectNodes("region");
                for (int d = 0, len = regionNodeList.Count; d < len; d++)
                {
                    var regionNode = regionNodeList[d];
                    var x = regionNode.Attributes["x"].Int32Value(0);
                    var y = regionNode.Attributes["y"].Int32Value(0);
                    // Mirrors y against the 630-pixel image height, e.g. y = 100 becomes 530, so y
                    // is measured from the opposite edge.
                    y = ColoringBookConstants.IMG_HEIGHT - y;
                    var reggionObj = new CBMRegion()
                    {
                        x = x,
                        y = y
                    };


                    var levelNodeList = regionNode.SelectNodes("level");

                    for (int l = 0, llen = levelNodeList.Count; l < llen; l++)
                    {
                        var levelNode = levelNodeList[l];
                        // Level numbers in the file start at 1 and are stored as 0-based
                        // difficulty keys, e.g. no="1" becomes key 0.
                        var diff = levelNode.Attributes["no"].Int32Value(0) - 1;

                        // A level without children or without color entries adds no key, so that
                        // difficulty is missing for this region and Prepare on it would throw.
                        if (levelNode.HasChildNodes)
                        {
                            var colorsNode = levelNode.SelectSingleNode("colors");
                            var colorList = colorsNode.SelectNodes("color");
                            var colorCount = colorList.Count;

                            if (colorCount > 0)
                            {
                                Color[] colors = new Color[colorCount];
                                reggionObj.colorMap[diff] = colors;

                                for (int k = 0; k < colorCount; k++)
                                {
                                    var item = colorList[k];
                                    // Each color is read from the element's text and parsed as hex
                                    // with the same GetColor used for palettes.
                                    var hex = item.InnerText;

                                    var color = GetColor(hex);

                                    colors[k] = color;
                                }
                            }
                        }
                    }

                    stageModel.regionList.Add(reggionObj);
                }

                data.stageList.Add(stageModel);
            }

            // The first regular stage becomes the current level; with no stage entries First
            // throws.
            data.currentLevel = data.stageList.First();

            return data;
        }
    }
}
