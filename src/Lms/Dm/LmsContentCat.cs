/*
 * Builds a category tree from an XML element. Each child data element whose type attribute is
 * parentNode becomes a nested category one level deeper, and every other data child becomes a
 * content node made by LmsContentNodeFactory. GetNodeList then flattens the tree depth-first,
 * putting a category's own nodes before those of its subcategories.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml;

namespace Lms.Dm
{
    public class LmsContentCat
    {
        /// <summary>
        /// Nesting depth given by the caller; each subcategory gets its parent's level plus one.
        /// </summary>
        public int deepLevel;

        public string id ;

        public string label; 

        public List<LmsContentNode> contentList;
        public List<LmsContentCat> subCatList;
    
        public LmsContentCat(XmlNode xmlNode, int level)
        {
            deepLevel = level;
            id = xmlNode.Attributes["id"].Value;
            label = xmlNode.Attributes["label"].Value;

            contentList = new List<LmsContentNode>();
            subCatList = new List<LmsContentCat>();

            var nodeList = xmlNode.SelectNodes("data");
            for (int i = 0; i < nodeList.Count; i++)
            {
                var xmlNodeItem = nodeList[i];
                if (xmlNodeItem.Attributes["type"].Value == "parentNode")
                {
                    var lmsContentCat = new LmsContentCat(xmlNodeItem, level + 1);
                    subCatList.Add(lmsContentCat);
                }
                else
                {
                    var node = LmsContentNodeFactory.CreateContentNode(xmlNodeItem);
                    contentList.Add(node);
                }
            }
        }

        /// <summary>
        /// Order example: own nodes A and B plus a subcategory holding C give A, B, C.
        /// </summary>
        internal List<LmsContentNode> GetNodeList()
        {
            var resList = new List<LmsContentNode>();
            resList = resList.Concat(contentList).ToList();
            foreach (var item in subCatList)
            {
                var inNodeList = item.GetNodeList();
                resList = resList.Concat(inNodeList).ToList();
            }

            return resList;
        }
    }
}
