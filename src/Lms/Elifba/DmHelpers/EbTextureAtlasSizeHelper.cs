/*
 * Finds the tallest frame in a lesson's texture atlas and records it as a maxHeight attribute on
 * the lesson's XML node and in the node info. The atlas is read from the scene's bundle tagged eb
 * under the node info's name. The result is written with an indented UTF-8 XmlWriter to a file
 * under StreamingAssets, either the language's shared data file or the child loader's own file for
 * this lesson.
 */
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using Assets.Scripts.Common.FlashToUnity.F2UTexture;
using UnityEngine;

namespace Lms.Elifba.DmHelpers
{
    public class EbTextureAtlasSizeHelper
    {
        #region Write

        public static void WriteMaxHeight(Assets.Scripts.Common.Xml.PartialXmlLoader xloader, EbResNodeInfo dm, XmlNode node, EbLessonModel lessonModel,int lessonIndex)
        {
            var sceneInfo = lessonModel.groupDm.sceneList.First();
            Debug.Log(sceneInfo + "     ");
            App.EvneMex.ResManager.ins.dm.GetSceneDm(sceneInfo.key);
            var bundle = sceneInfo.GetBundleByTag("eb");
            // Every frame's height counts; an empty frame list gives 0.
            var atlas = new F2UTextureAtlas(dm.name, bundle);
            var maxHeight = 0f;
            foreach (var frame in atlas.dm.frameList)
            {
                maxHeight = Mathf.Max(maxHeight, frame.height);
            }
            XmlDocument xmlDoc=null;
            var xmlFileName="ElifbaData.xml";
            // Default target when the loader has no child loaders; the child loader at lessonIndex
            // replaces it below.
            var path = "Assets/StreamingAssets/Xml/rs_" + App.Dm.LangDm.ins.langSt + "/lms_data/"+xmlFileName ;
            if (xloader.childLoaders != null&&xloader.childLoaders.Count>0)
            {
                var ins =xloader.childLoaders[lessonIndex];
                path = "Assets/StreamingAssets/Xml/" + ins.path+".xml" ;
                xmlDoc = ins.xmlDoc;
            }
            else
            {
                xmlDoc = xloader.xmlDoc;
            }
            // With child loaders only the lesson node whose scene matches refSceneKey is written out,
            // so the file holds that single element; otherwise the whole shared document is written.
            var att = node.OwnerDocument.CreateAttribute("maxHeight");
            att.Value = ((int) maxHeight).ToString();
            node.Attributes.Append(att);
           
            // XPath that picks the root's lesson element whose scene attribute equals the lesson's
            // refSceneKey.
            var xNode= node.OwnerDocument.SelectSingleNode("//root/lesson[@scene='" + lessonModel.refSceneKey + "']");
            var targetFile = XmlWriter.Create(path, new XmlWriterSettings()
            {
                Encoding = Encoding.UTF8, Indent = true
            });
            
            (xloader.childLoaders != null && xloader.childLoaders.Count > 0 ? xNode : xmlDoc).WriteTo(targetFile);
            // Closes any open elements before the writer is closed and disposed.
            targetFile.WriteEndDocument();
            targetFile.Close();
            targetFile.Dispose();
            
            dm.maxHeight = (int) maxHeight;
        }


        #endregion
    }
}
