/*
 * Lets an in-editor tool place the current level's start and end signs and write their dragged
 * positions back into the level XML. On Start it finds the two sign objects by name, shows them
 * and, if a current level model exists, places them from the stored coordinates, whose y counts
 * down from the image top. SaveStageData reverses that conversion, stores whole numbers in the
 * model and rewrites the four attributes on the soru element picked by the level's index.
 */
using Assets.Scripts.Games.Common;
using Assets.Scripts.Games.Common.GameModel;
using Assets.Scripts.Games.Labirent.LabirentModel;
using Assets.Scripts.Games.Labirent.PlayObjects;
using DG.Tweening;
using UnityEngine;
using System.Xml;

namespace Assets.Scripts.Games.Labirent.DataPort
{
    [DisallowMultipleComponent]
    [ExecuteInEditMode]
    public class LabirentPositionWriterComponent : MonoBehaviour
    {
        public LabirentDataPortSignView startSign;
        public LabirentDataPortSignView endSign;
        private void Start()
        {
            // The lookups rely on scene objects named exactly startPointSign and endPointSign that
            // carry a LabirentDataPortSignView.
            startSign = GameObject.Find("startPointSign").GetComponent<LabirentDataPortSignView>();
            endSign = GameObject.Find("endPointSign").GetComponent<LabirentDataPortSignView>();
            startSign.gameObject.SetActive(true);
            endSign.gameObject.SetActive(true);
            if (LabirentDm.currentDm != null)
            {
                RepositionAction();
            }
        }


        LabirentGameScene target { get { return LabirentGameScene.instance; } }
        public void NextStageAction()
        {
            RepositionAction();
        }

        public void RepositionAction()
        {
            // As3PointToWordPoint flips y against IMG_HEIGHT, so a stored y of 130 is placed 500
            // image pixels above the image's lower edge.
            startSign.transform.position = LbrCordinateUtils.As3PointToWordPoint(new Vector2(model.startX, model.startY));
            endSign.transform.position = LbrCordinateUtils.As3PointToWordPoint(new Vector2(model.endX, model.endY));
        }

        LabirentStageDm model { get { return LabirentDm.currentDm.currentLevel; } }

        public void SaveStageData()
        {
            Vector2 start = LbrCordinateUtils.GetWordToAS3PixelPosition(startSign.transform.position);
            Vector2 end = LbrCordinateUtils.GetWordToAS3PixelPosition(endSign.transform.position);

            // The casts truncate toward zero, so a dragged x of 120.8 is saved as 120.
            model.startX = (int)start.x;
            model.startY = (int)start.y;

            model.endX = (int)end.x;
            model.endY = (int)end.y;
            // The index is the element's position in the XML document, set by the parser before it
            // sorts by difficulty, so it still selects the matching soru below.
            int lvlerdm = model.index;
            string dPath = "Assets/Data/BundleData/Games/Labirent/labirent.xml";
            XmlDocument xDoc = new XmlDocument();
            // With no resolver, external DTDs and entities in the file are not fetched while
            // loading.
            xDoc.XmlResolver = null;
            xDoc.Load(dPath);
            string xPath = "//sorular/soru";

            


            XmlNode sNode = xDoc.SelectNodes(xPath)[lvlerdm];
            sNode.Attributes["startX"].Value = model.startX.ToString();
            sNode.Attributes["startY"].Value = model.startY.ToString();
            sNode.Attributes["endX"].Value = model.endX.ToString();
            sNode.Attributes["endY"].Value = model.endY.ToString();
            // Saving overwrites the XML at the same project-relative path it was loaded from.
            xDoc.Save(dPath);
        }
    }
}
