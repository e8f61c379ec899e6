/*
 * Describes one printable item read from a node's id, url and name attributes. All three
 * attributes must exist, because each is read through Value directly.
 */
using System.Xml;
using Assets.Scripts.Common.Extensions;

namespace Lms.Elifba
{
   
    public class EbPrintItemVM
    {
      
        public string id;
        public string fileName;
        public string name;
        
        public EbPrintItemVM(XmlNode node)
        {
            id = node.Attributes["id"].Value;
            fileName = node.Attributes["url"].Value;
            name = node.Attributes["name"].Value;

        }
    }
}
