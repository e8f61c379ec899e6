/*
 * Builds the postit items from the example buttons. Each enabled button gives one item in button
 * order, and the item indexes count enabled buttons only.
 */
using Lms.Elifba;
using System.Collections.Generic;
using System.Xml;

namespace Lms.Elifba
{
    public class EbPostitPanelModel : EbBaseXmlSerializable
    {
        public List<EbPostitItemVM> postitVmList;
        public float panelWidthRatio
        {
            get;
            set;
        }

        public EbPostitPanelModel(XmlNode node, List<EbExampleButtonVM> buttonVmList) : base(node)
        {
            postitVmList = new List<EbPostitItemVM>();
            int postitIndex = 0;
            // For buttons that are enabled, disabled, enabled, this yields two items with indexes
            // 0 and 1.
            foreach (var b in buttonVmList)
            {
                if (b.enable)
                {
                    var p = new EbPostitItemVM(b.postitKey, postitIndex);
                    postitVmList.Add(p);
                    postitIndex++;
                }
            }
        }
    }
}
