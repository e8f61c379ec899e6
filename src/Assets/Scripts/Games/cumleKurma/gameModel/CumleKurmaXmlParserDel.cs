/*
 * Builds a CumleKurmaDm from XML whose root holds "entity" elements, each with "node" children
 * read by position: difficulty, category, question text, description, owner. It then writes the
 * result as indented JSON to json.json under Application.persistentDataPath.
 */
using System.IO;
using System.Xml;
using UnityEngine;

namespace Assets.Scripts.Games.cumleKurma.gameModel
{
    public class CumleKurmaXmlParserDel
    {
        public CumleKurmaDm Parse(string xmlSource) {

            var dm = new CumleKurmaDm();
            XmlDocument xDoc = new XmlDocument();
            xDoc.XmlResolver = null;
            
            xDoc.LoadXml(xmlSource);
            XmlNodeList mentors = xDoc.DocumentElement.SelectNodes("entity");

            for (int i = 0; i < mentors.Count; i++)
            {
                XmlNodeList nodeList = mentors[i].SelectNodes("node");
                // int.Parse throws on a non-numeric difficulty, and an entity with fewer than five
                // nodes fails on the missing index.
                var difD = dm.GetCat(nodeList[1].InnerText.Trim()).GetDiffGroup(int.Parse(nodeList[0].InnerText.Trim()));
                var qDm = new CumleKurmaQuestionDm();
                difD.questionList.Add(qDm);
                qDm.owner = nodeList[4].InnerText.Trim();
                qDm.description = nodeList[3].InnerText.Trim();
                qDm.questionText = nodeList[2].InnerText.Trim(); 
            }
            var jsonOut = JsonUtility.ToJson(dm, true);
            System.IO.File.WriteAllText(Application.persistentDataPath + "/json.json", jsonOut);


            return dm;
        }
    }
}
