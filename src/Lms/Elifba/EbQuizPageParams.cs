/*
 * Holds quiz page settings read from an XML node through the EbBaseXmlSerializable base.
 */
using System.Xml;
using Assets.Scripts;
using Assets.Scripts.Common.Extensions;
using DG.Tweening;
using UnityEngine;

namespace Lms.Elifba
{
   public class EbQuizPageParams : EbBaseXmlSerializable
    {
        
        public bool randomQuiz { get; set; }

        public float waitTime { get; set; }
        public int questionCount { get; set; }
        public int startIndex { get; set; }
        
       public int endIndex { get; set; }
       public string letterPrefix { get; set; }
       public bool useAtlasImage { get; set; }
        public string introSoundName { get; set; }

        public string defaultQuestion { get; set; }

        
       public EbQuizPageParams(XmlNode node):base(node)
        {
            
        }

        public EbQuizPageParams()
        {
            
        }

        /// <summary>
        /// useAtlasImage is set to true before InitByXmlNode runs, so true is the starting value
        /// here; the XmlNode constructor does not set it.
        /// </summary>
        public static EbQuizPageParams CreateInstance(XmlNode node)
        {
            EbQuizPageParams retVal = new EbQuizPageParams();
            retVal.useAtlasImage = true;
            retVal.InitByXmlNode(node);
            return retVal;
        }
        

    }
}
