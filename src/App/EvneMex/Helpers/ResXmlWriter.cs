/*
 * Saves the loaded resource XML to persistent storage. Each partial document is written to the
 * path from Paths.GetRsPersistentResXmlPath with ".xml" appended. The main partial node's string
 * is then written to persistentDataPath/Xml under the name from ResXmlLoader.GetLocalPath.
 */
using System.IO;
using App.Dm;
using Assets.Scripts.Common.Extensions;
using Assets.Scripts.Common.Utils;

namespace App.EvneMex.Helpers
{
    public class ResXmlWriter
    {
        public void WriteXml(ResXmlLoadResult model)
        {
            var name = ResXmlLoader.GetLocalPath();
            var savePath = UnityEngine.Application.persistentDataPath + "/Xml/" + name;

            FileFolderHelper.CheckAndCreateDir(savePath);

            model.loader.IteareAction(x =>
            {
                UnityEngine.Debug.Log("xml adı " + x.name);
                var xmlPath = Paths.GetRsPersistentResXmlPath(x.name);
                UnityEngine.Debug.Log("path " + xmlPath);
                xmlPath += ".xml";
                XmlUtils.WriteXmlText(x.initialText, xmlPath);
            });


            var mainStr = model.loader.partialNode.GetStringVal();
            File.WriteAllText(savePath, mainStr);
        }
    }
}
