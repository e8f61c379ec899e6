/*
 * Base for models that fill themselves from XML. The node constructor looks for a child element
 * named params and passes it to the inherited Parse, so values come from that child rather than
 * from the node itself. Because base constructors run before derived constructor bodies, anything
 * Parse sets is already visible when a subclass's constructor body runs.
 */
using System.Xml;
using App.EvneMex;


namespace Lms.Elifba
{
    public abstract class EbBaseXmlSerializable : GroupParamsBase
    {
        public EbBaseXmlSerializable()
        {
        }


        public EbBaseXmlSerializable(XmlNode node)
        {
            InitByXmlNode(node);
        }


        /// <summary>
        ///     XmlNode'u okur ve nesneye doldurur
        /// </summary>
        public void InitByXmlNode(XmlNode node)
        {
            // A null node, or a node with no params child, leaves the object at its initial values
            // and raises no error.
            if (node != null)
            {
                var paramNode = node.SelectSingleNode("params");
                if (paramNode != null)
                {
                    Parse(paramNode);
                }
            }
        }
    }
}
