/*
 * Typed parser base in which Parse forwards to ParseAs. The virtual defaults here return null, so
 * subclasses override ParseAs to produce data. InitializeDataParams and GetColor are shared
 * helpers for those overrides.
 */
using App.EvneMex;
using UnityEngine;

namespace Assets.Scripts.Games.Common.GameModel.GameXml
{
    public class GameDataParserBase<L> : GameDataAbsParser where L : GameAbsDm
    {
        public override GameAbsDm Parse(SceneGroupDm groupDm)
        {
            return ParseAs(groupDm);
        }

        public virtual L ParseAs(SceneGroupDm groupDm = null)
        {
            return null;
        }

        public virtual L ParseXmlData(string xmlData)
        {
            return null;
        }

        public virtual T GetDm<T>() where T : L
        {
            return null;
        }
        /// <summary>
        /// With a null group, the title is left as it was.
        /// </summary>
        protected virtual void InitializeDataParams(L data, SceneGroupDm groupDm)
        {
            if (groupDm!=null)
            {
                data.title = groupDm.title;
            }
            
        }
        
        /// <summary>
        /// Left-pads a hex string with zeros to six characters and parses it as "#"-prefixed HTML
        /// colour. For example, "FF" becomes "#0000FF", which is blue.
        /// </summary>
        protected Color GetColor(string value)
        {
            for (;value.Length < 6;value = "0"+value){
                
            }
            Color c;
            ColorUtility.TryParseHtmlString("#"+value, out c);
            return c;
        }
    }
}
