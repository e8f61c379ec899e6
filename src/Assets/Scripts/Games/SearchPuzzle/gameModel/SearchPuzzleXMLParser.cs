/*
 * Reads the word list for the current language from one of three XML text assets and returns a new
 * SearchPuzzleDm holding it. uz and en use their own assets, and every other language value falls
 * back to rawData_tr.
 */
using System.Xml;
using App.Dm;
using UnityEngine;

namespace Assets.Scripts.Games.SearchPuzzle.gameModel
{
    public class SearchPuzzleXmlParser : MonoBehaviour
    {
        public TextAsset rawData_tr;
        public TextAsset rawData_uz;
        public TextAsset rawData_en;

      
        public SearchPuzzleDm Generate()
        {
            var dm = new SearchPuzzleDm();

            var currLang = LangDm.ins.lang;
            var cnt = "";
            switch (currLang)
            {
                case AlcLang.uz :
                    cnt = rawData_uz.text;
                    break;
                case AlcLang.en :
                    cnt = rawData_en.text;
                    break;
                default :
                    cnt = rawData_tr.text;
                    break;
            }
            
            var xmlDoc = new XmlDocument();
            // With no resolver, external references in the document are not fetched while loading.
            xmlDoc.XmlResolver = null;
            
            xmlDoc.LoadXml(cnt);           
            
            // Only direct children of the root element named word are read.
            var xmlNList = xmlDoc.DocumentElement.SelectNodes("word");
            var xmlLen = xmlNList.Count;

            for (var c = 0; c < xmlLen; c++)
            {
                var curr = xmlNList[c];
                // The position in the list becomes orderIndex, which later serves as the word's id
                // in letter entities and in the session's exclusion list; surrounding whitespace
                // is trimmed.
                var wordText = new SPWordText() { text = curr.InnerText.Trim(), orderIndex = c };
                dm.words.Add(wordText);
            }
            return dm;
        }


    }

}
