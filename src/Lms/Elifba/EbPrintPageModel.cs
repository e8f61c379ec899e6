/*
 * Page model for a print page. The constructor sets fixedUI, while the view name is set only when
 * Parse runs. Parse collects one print item for each direct child named node, and takes pageUrl
 * from an optional url child.
 */
using System.Collections.Generic;
using System.Xml;
using Assets.Scripts.Common.Extensions;
using Lms.Elifba.DmHelpers;
using UnityEngine;

namespace Lms.Elifba
{
    public class EbPrintPageModel : EbPageBaseModel
    {

        public List<EbPrintItemVM> printPages;
        public string pageUrl;
        public EbPrintPageModel()
        {
            fixedUI = true;
        }

        public override void Parse(XmlNode node)
        {
            base.Parse(node);
            viewName = "page_print";
            printPages = new List<EbPrintItemVM>();
            // The XPath is relative, so only direct children named node are read.
            var itemNodeList = node.SelectNodes("node");
            var count = itemNodeList.Count;
            for (int i = 0; i < count; i++)
            {
                var item = new EbPrintItemVM(itemNodeList[i]);
                printPages.Add(item);
            }
            var urlNode = node.SelectSingleNode("url");
            if (urlNode !=null)
            {
                pageUrl = urlNode.InnerText;
            }
        }
    }


}
