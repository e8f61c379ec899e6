/*
 * Reads two XML layouts into animation data. StarlingDataParser turns a TextureAtlas of SubTexture
 * elements into F2URect entries with a bottom-left origin. StarlingRevisedDataParser reads a root
 * that holds a scale attribute, a regs list of texture rectangles and a frames list that points at
 * those rectangles, and it leaves the results in its regionList and res fields. Repeated frames
 * are expanded into copies that name the frame they repeat, which lets the animator skip redrawing
 * them.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.XPath;
using XN = System.Xml.XmlNode;
using XAC = System.Xml.XmlAttributeCollection;

using Assets.Scripts.Common.Extensions;
using Assets.Scripts.Common.Log;

namespace Assets.Scripts.Common.FlashToUnity.F2UDm
{
    public class StarlingDataParser
    {
        /// <summary>
        /// Elements with zero or negative width or height are left out. The rest have y flipped:
        /// with refHeight 1024, y 0 and height 64, y becomes 960.
        /// </summary>
        public static List<F2URect> ParseData(string source, int refHeight)
        {
            var res = new List<F2URect>();
            System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
            doc.LoadXml(source);
            
            XN mRoot = doc.SelectSingleNode("/TextureAtlas");
            var nodeList = mRoot.SelectNodes("SubTexture");
        
            F2URect rect;
            var len = nodeList.Count;
            for (int i = 0; i < len; i++)
            {
                var node = nodeList[i];
           
                XAC attr = node.Attributes;
                rect = new F2URect
                {
                    x = attr["x"].Int32Value(0),
                    y = attr["y"].Int32Value(0),
                    width = attr["width"].Int32Value(0),
                    height = attr["height"].Int32Value(0),
                    frameX = attr["frameX"].Int32Value(0),
                    frameY = attr["frameY"].Int32Value(0)
                };
 
                rect.frameWidth = attr["frameWidth"].Int32Value(0);
                rect.frameHeight = attr["frameHeight"].Int32Value(0);


                if (rect.width > 0&& rect.height > 0)
                {
                    rect.y = refHeight - rect.y - rect.height;
                    res.Add(rect);
                }
            }
                       
            return res;
        }
    }

    public class StarlingRevisedDataParser
    {
        public List<F2URegion> regionList;
        public List<F2UFrame> res;

        public void Parse(string source)
        {
            // res is replaced before the root check, so a document without /root leaves res empty
            // and regionList as it was.
            res = new List<F2UFrame>();

            System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
            doc.LoadXml(source);

            XN mRoot = doc.SelectSingleNode("/root");
            if (mRoot == null)
            {
                RallarexLogger.Error("Revize edilmemis xml datası");
                return;
            }

            // One scale is applied to region rectangles, frame offsets and explicit frame sizes.
            float scale = mRoot.Attributes["scale"].FloatValue(1);

            XN mRegsNode = mRoot.SelectSingleNode("regs");
            if (mRegsNode ==null || mRegsNode.HasChildNodes == false)
            {
                RallarexLogger.Error("Revize edilmemis xml datası");
            }
            var regNodeList = mRegsNode.SelectNodes("r");
            XN mFramesNode = mRoot.SelectSingleNode("frames");
            var frameNodes = mFramesNode.SelectNodes("f");

            regionList = new List<F2URegion>();
            int frameNodeCount = frameNodes.Count;
            int regNodeCount = regNodeList.Count;
            for (int i = 0; i < regNodeCount; i++)
            {
                XN node = regNodeList[i];
                F2URegion region = new F2URegion();

                // A region's index is its position in regs. Frames refer to it through their r
                // attribute, and the animator uses it as its sprite cache key.
                region.index = regionList.Count;
                region.x = node.Attributes["x"].Int32Value(0);
                region.y = node.Attributes["y"].Int32Value(0);
                region.width = node.Attributes["w"].Int32Value(0);
                region.height = node.Attributes["h"].Int32Value(0);
                // Scaled values are truncated toward zero: at scale 0.5, width 101 becomes 50.
                if (scale != 1)
                {
                    region.x =(int) (region.x * scale);
                    region.y = (int)(region.y * scale);
                    region.width = (int)(region.width * scale);
                    region.height = (int)(region.height * scale);
                }
                regionList.Add(region);

            }

            for (int i = 0; i < frameNodeCount; i++)
            {
                XN node = frameNodes[i];
                var frame = new F2UFrame();
                frame.frameX = node.Attributes["x"].FloatValue(0);
                frame.frameY = node.Attributes["y"].FloatValue(0);

                if (scale != 1)
                {
                    // Offsets are truncated to whole numbers too, even though they are stored as
                    // float: x 3 at scale 0.5 becomes 1.
                    frame.frameX =(int) (frame.frameX * scale);
                    frame.frameY = (int) (frame.frameY * scale);
                }
                frame.index = res.Count;
                frame.refIndex = -1;
                res.Add(frame);

                int regIndex = node.Attributes["r"].Int32Value(0);
                // Looks the region up by index; a number with no matching region leaves region
                // null.
                frame.region = regionList.SingleOrDefault(x => x.index == regIndex);

                var frameWidth = node.Attributes["w"].FloatValue(0f);
                var frameHeight = node.Attributes["h"].FloatValue(0f);
                // A width read as 0 takes the region's already-scaled width. A given width is
                // scaled but not truncated. For example, w 0 with a 50-wide region gives 50, and w
                // 201 at scale 0.5 gives 100.5.
                if (frameWidth == 0)
                {
                    frameWidth = frame.region.width;
                }
                else
                    frameWidth *= scale;
                   

                if (frameHeight == 0)
                {
                    frameHeight = frame.region.height;
                }
                 else
                    frameHeight *= scale;

                frame.frameWidth  = frameWidth;
                frame.frameHeight = frameHeight;
                int repeat = node.Attributes["f"].Int32Value(0);
                
                // f is a repeat count. f 3 on the frame at index 4 adds copies at 5 and 6 whose
                // refIndex is 4, so the image stays up for three frame times; 0 and 1 add nothing.
                if (repeat > 1)
                {
                    for (int j = 1; j < repeat; j++)
                    {
                        var cloned = CloneFrame(frame);
                        cloned.index = res.Count;
                        res.Add(cloned);
                        cloned.refIndex = frame.index;                        
                    }
                }
            }


        }

        /// <summary>
        /// Copies only the offsets and the shared region; the caller sets index and refIndex.
        /// </summary>
        private static F2UFrame CloneFrame(F2UFrame frame)
        {
            return new F2UFrame(){frameX = frame.frameX,frameY = frame.frameY,region = frame.region};
        }
    }
}  
