/*
 * Measures the tallest button sprite across a lesson's example pages and writes it as a maxHeight
 * attribute on the lesson's XML node. It saves the document to disk and stores the value in the
 * node info. Sprites come from the scene's bundle tagged eb, one per button, named after the node
 * info plus the button number.
 */
using System.Linq;
using System.Xml;
using App.EvneMex;
using UnityEngine;

namespace Lms.Elifba.DmHelpers
{
    public class EbSpreadSequenceSizeHelper
    {
        #region Write

        /// <summary>
        /// Logs and stops when the lesson has no example list. Otherwise maxHeight is reset to zero
        /// only when at least one example exists, so each example compares against the largest
        /// height so far.
        /// </summary>
        public static void WriteMaxHeight(Assets.Scripts.Common.Xml.PartialXmlLoader xloader, EbResNodeInfo dm, XmlNode node, EbLessonModel lessonModel,int lessonIndex)
        {
            var exampleList = lessonModel.GetPageModels<EbExamplePageModel>();
            if (exampleList == null)
            {
                Debug.LogWarning(lessonModel.dersId + " hata ");
                return;
            }
            if (exampleList.Any()) dm.maxHeight = 0;
            foreach (var exModel in exampleList)
            {
                WriteMaxHeightsExModel(exModel, xloader, dm, node, lessonModel,lessonIndex);
            }
        }

        /// <summary>
        /// Saves the file once per example, each time writing the running maximum carried in
        /// dm.maxHeight.
        /// </summary>
        private static void WriteMaxHeightsExModel(EbExamplePageModel exPageModel, Assets.Scripts.Common.Xml.PartialXmlLoader xloader, EbResNodeInfo dm,
            XmlNode node, EbLessonModel lessonModel,int lessonIndex)
        {
            var btnNum = exPageModel.exampleModel.buttonVmList.Count;
            
            
            var sceneInfo = lessonModel.groupDm.sceneList.First();
            Debug.Log(sceneInfo + "     ");
            ResManager.ins.dm.GetSceneDm(sceneInfo.key);
            var bundle = sceneInfo.GetBundleByTag("eb");
            var maxHeight = (int)GetMaxVal(bundle,btnNum,dm);
            if (dm.maxHeight > maxHeight) maxHeight = (int)dm.maxHeight;
            
            XmlDocument xmlDoc=null;
            var xmlFileName="ElifbaData.xml";
            var path = "Assets/Resources/Xml/rs_" + App.Dm.LangDm.ins.langSt + "/lms_data/"+xmlFileName ;
            // With child loaders, the loader at lessonIndex supplies both the document and its
            // path; otherwise the single language file is used.
            if (xloader.childLoaders != null&&xloader.childLoaders.Count>0)
            {
                var ins =xloader.childLoaders[lessonIndex];
                path = "Assets/Resources/Xml/" + ins.path+".xml" ;
                xmlDoc = ins.xmlDoc;
            }
            else
            {
                xmlDoc = xloader.xmlDoc;
            }

            var att = xmlDoc.CreateAttribute("maxHeight");
            att.Value = maxHeight.ToString();
            node.Attributes.Append(att);
            
            xmlDoc.Save(path);
            dm.maxHeight = maxHeight;
        }

        /// <summary>
        /// Example: name btn with 3 buttons loads btn0, btn1 and btn2 and keeps the largest texture
        /// height. A sprite that fails to load is logged and skipped, and if none loads the result
        /// is 0.
        /// </summary>
        private static float GetMaxVal(BundleResDm bundle,int btnNum,EbResNodeInfo dm )
        {
            var maxVal=0f;
            for (int i = 0; i < btnNum; i++)
            {
                var name = dm.name + i;
                var loaded = bundle.LoadAsset<Sprite>(name);

                if (loaded)
                {
                    
                    
                    maxVal = Mathf.Max(maxVal, loaded.texture.height);
                }
                else
                {
                    Debug.LogWarning(name + "  yüklenemedi");
                }
            }

            return maxVal;
        }

        #endregion
    }
}
