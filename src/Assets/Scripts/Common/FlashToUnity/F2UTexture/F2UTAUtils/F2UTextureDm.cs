/*
 * Parses an atlas description XML into memory. The root gives the image name, scale, a resize
 * factor and the atlas size, and each frame element gives a named rectangle. The resize factor is
 * applied to the size and to every frame during parsing, and the XmlDocument is released
 * afterwards, so only the frame list is kept. GetFrame looks frames up by name until Destroy drops
 * the list.
 */
using Assets.Scripts.Common.Extensions;
using System.Collections.Generic;
using System.Linq;
using System.Xml.XPath;
using XN = System.Xml.XmlNode;
using XAC = System.Xml.XmlAttributeCollection;

namespace Assets.Scripts.Common.FlashToUnity.F2UTexture.F2UTAUtils
{
    public class F2UTextureDm
    {
        public int definedWidth;
        public int definedHeight;
        private System.Xml.XmlDocument doc;
        public float scale;
        public string image;

        public List<F2UTextureFrame> frameList;
        public float resizeScale = 1;
        public F2UTextureDm(string data)
        {
            doc = new System.Xml.XmlDocument();
            doc.LoadXml(data);
            frameList = new List<F2UTextureFrame>();
            XN mRoot = doc.SelectSingleNode("/root");
          
            scale = mRoot.Attributes["scale"].FloatValue(1);

            resizeScale = mRoot.Attributes["resize"].FloatValue(1);
            image = mRoot.Attributes["image"].Value;
            // Size is resized and then truncated: at resize 0.5, width 1024 gives 512 and width
            // 1001 gives 500.
            definedWidth =(int) (mRoot.Attributes["width"].Int32Value(0)*resizeScale);
            definedHeight = (int)(mRoot.Attributes["height"].Int32Value(0) * resizeScale);
            var frames =  mRoot.SelectNodes("frame");
            int len = frames.Count;

            for (int i = 0; i < len; i++)
            {
                XN node = frames[i];
                F2UTextureFrame frame = new F2UTextureFrame();
                // Frame rectangles keep fractions; x 101 at resize 0.5 is 50.5.
                frame.x = node.Attributes["x"].FloatValue(0)* resizeScale;
                frame.y = node.Attributes["y"].FloatValue(0) * resizeScale;
                frame.width = node.Attributes["width"].FloatValue(0)* resizeScale;
                frame.height = node.Attributes["height"].FloatValue(0)* resizeScale;
                frame.name = node.Attributes["name"].Value;
                frameList.Add(frame);
            }

            doc = null;
            mRoot = null;
        }

        internal F2UTextureFrame GetFrame(string subName)
        {
            // Returns null when no frame has that name; two frames with the same name make
            // SingleOrDefault throw.
            return frameList.SingleOrDefault(x => x.name == subName);
        }

        internal void Destroy()
        {
            frameList = null;
        }
    }


    public class F2UTextureFrame
    {
        public float x;
        public float y;
        public float width;
        public float height;
        public string name;
    }

}
