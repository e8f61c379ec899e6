/*
 * Builds the game model from an XML text asset loaded from a fixed bundle, reading each /root/soru
 * node into a stage with image names, four colours and its points. Point y values are flipped
 * against the image height, and pin points get consecutive pin indexes in document order.
 * InitializeDataParams then applies the group data to the finished model.
 */
using System.Xml;
using Assets.Scripts.Common.Extensions;
using Assets.Scripts.Games.Common.GameModel;
using Assets.Scripts.Games.Common.GameModel.GameXml;
using App.EvneMex;
using App.Dm;
using UnityEngine;

namespace Assets.Scripts.Games.NoktaBirlestirme.NBModel
{
  public class NoktaBirlestirmeXmlParser : GameDataParserBase<NoktaBirlestirmeDm>
  {
    public override GameAbsDm Parse(SceneGroupDm groupDm)
    {
      // The asset name and bundle are constants, so the XML source does not depend on groupDm.
      TextAsset textAsset =ResManager.ins.LoadAsset<TextAsset>(new BundleFileNamePair()
      {
        name = "nb_game_data",
        bundleName = "game_nokta_birlestirme",
      }) ;
      NoktaBirlestirmeDm stageDm = this.ParseXmlData(textAsset.text);
      this.InitializeDataParams(stageDm, groupDm);
      return (GameAbsDm) stageDm;
    }

    public override NoktaBirlestirmeDm ParseXmlData(string xmlData)
    {
      // Read once before the loop; when it is null, no stage gets a level reg.
      GameRegDm gameReg = CGReg.ins.currentGameReg;
      NoktaBirlestirmeDm ret = new NoktaBirlestirmeDm();
      var xmlDoc = new XmlDocument();
      // With no resolver, external entities and DTDs referenced by the XML are not fetched.
      xmlDoc.XmlResolver = null;
      xmlDoc.LoadXml(xmlData);

      XmlNodeList xmlQuestionList = xmlDoc.SelectNodes("/root/soru");
      var count = xmlQuestionList.Count;
      for (int i = 0; i < count; ++i)
      {
        NoktaBirlestirmeStageDm stage = new NoktaBirlestirmeStageDm();
        stage.points = new System.Collections.Generic.List<NBPoint>();
        ret.stageList.Add(stage);
        XmlNode node = xmlQuestionList[i];
        // Each attribute indexer returns null when the attribute is absent, and reading Value then
        // throws, so every attribute read here is required.
        stage.emptyImg = node.Attributes["soruPath"].Value;
        stage.fillImg = node.Attributes["cevapPath"].Value;

        // The empty picture's name doubles as the stage icon.
        stage.iconName = stage.emptyImg;

        XmlNode dotsXn = node.SelectSingleNode("data");
        stage.dotColor = GetColor(dotsXn.Attributes["dotColor"].Value);
        stage.visitedDotColor = GetColor(dotsXn.Attributes["visitedDotColor"].Value);
        stage.lineColor = GetColor(dotsXn.Attributes["lineColor"].Value);
        stage.textColor = GetColor(dotsXn.Attributes["textColor"].Value);
        stage.index = i;
        var pointsNl = dotsXn.SelectNodes("points/point");
        var pointCount = pointsNl.Count;
        int pinIndex = 0;

        if (gameReg != null)
        {
          stage.reg = gameReg.GetLevelReg(i);
        }
        for (int j = 0; j < pointCount; j++)
        {
          NBPoint point = new NBPoint();
          XmlNode pointNode = pointsNl[j];

          point.index = j;
          point.x = pointNode.Attributes["x"].Int32Value();
          // Flips y against the 600-pixel image height, so an XML y of 100 becomes 500, measured
          // up from the bottom edge.
          point.y = NoktaBirlestirmeDm.IMG_HEIGHT - pointNode.Attributes["y"].Int32Value();
          point.pinPoint = pointNode.Attributes["pinPoint"].BoolValue();
          // Only pins get a pinIndex; for pin flags true, false, true the pins get 0 and 1 and the
          // non-pin point keeps the default 0, the same as the first pin.
          if (point.pinPoint)
          {
            point.pinIndex = pinIndex;
            pinIndex++;
          }
          stage.points.Add(point);
        }
      }

      return ret;
    }
  }
}
