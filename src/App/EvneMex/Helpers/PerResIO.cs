/*
 * Finds, reads, writes and encrypts the app's XML and JSON text resources in three places: a
 * writable copy under persistentDataPath, the project's data folder in the editor, and streaming
 * assets in player builds. GetPersistanceTextResPath is the shared path resolver. It returns a
 * path and a flag saying whether the file there is stored encrypted. The getters try that path
 * first and then fall back to the bundled copy, except on Android, where only the persistent copy
 * is read. Until Init runs, the folder name stays PostBuildStreamingAssets and BlockEnc stays
 * true, so non-forced encryption passes text through unchanged.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Serialization;
using App.Dm;
using Assets.Scripts.Common.Utils;
using UnityEngine;
using UnityEngine.Networking;

namespace App.EvneMex.Helpers
{
    public class PerResIO
    {
        /// <summary>
        /// Mutable: Init switches it to StreamingAssets outside the editor. It is the subfolder
        /// under persistentDataPath in every build, and under Application.dataPath in the editor.
        /// </summary>
        public static string APP_STREAM_FOLDER_NAME = "PostBuildStreamingAssets";
        
        /// <summary>
        /// Captured when the class is first used and reassigned by Init. In the editor it makes
        /// reads prefer the project's data folder and turns off non-forced encryption.
        /// </summary>
        public static bool IsEditor { get; private set; } = Application.isEditor;
        
        public const string EXTENSION_DAT = "dat";
        
        /// <summary>
        /// When true, EncryptData and DecryptData without forceEnc return the text unchanged. It
        /// starts true and Init sets it to Application.isEditor, so it is false only in player
        /// builds after Init.
        /// </summary>
        static bool BlockEnc = true;

        public static void Init()
        {
            // This local shadows the property and is copied back into it at the end.
            var IsEditor = Application.isEditor;
            BlockEnc = Application.isEditor;
            if (IsEditor)
                APP_STREAM_FOLDER_NAME = "PostBuildStreamingAssets";
            else
                APP_STREAM_FOLDER_NAME = "StreamingAssets";
            PerResIO.IsEditor = IsEditor;
        }
        
        
        public static void WriteXml(string text, string path)
        {
            // The directory comes from RallarexFileInfo and is created when missing, because
            // File.WriteAllText does not create folders.
            RallarexFileInfo ai = new RallarexFileInfo(path);
            if (!Directory.Exists(ai.dirPath))
                Directory.CreateDirectory(ai.dirPath);
                                    
            text = text.Trim(new char[] {'\r', '\n', ' ', '\t'});

            // The check finds the declaration anywhere in the text, so a declaration that is not
            // at the start also stops the prepend.
            if (!text.Contains("<?xml"))
                text = @"<?xml version=""1.0"" encoding=""utf-8""?>" + text;

            // Forced, so the file is encrypted in the editor too. The readers force-decrypt any
            // path whose flag says it is a persistent encrypted file.
            text = PerResIO.EncryptData(text, true);

            File.WriteAllText(path, text, Encoding.UTF8);
        }
        
        
        /// <summary>
        /// Writes under the persistent Xml folder, optionally one folder deeper. Example: fileName
        /// RsFile with an empty folderName gives persistentDataPath, then the stream folder, then
        /// Xml/RsFile.dat. This happens because writeFlag true skips the editor branch and adds
        /// .dat to a name with no dot.
        /// </summary>
        public static void WriteXml(string text, string fileName, string folderName)
        {
            var subfolder = "Xml";
            if (!string.IsNullOrEmpty(folderName))
                subfolder = Path.Combine(subfolder, folderName);

            var path = PerResIO.GetPersistanceTextResPath(fileName, subfolder, true).Item1;

            WriteXml(text, path);      
        }
        
        public static void WriteJsonFile(string text, string fileName, string folderName)
        {
            text = text.Trim();
            // Everything before the first '{' is dropped. The text must contain one: IndexOf
            // returns -1 otherwise, and Substring(-1) throws ArgumentOutOfRangeException.
            var diff = text.IndexOf('{');
            text = text.Substring(diff);
            string path = PerResIO.GetPersistanceTextResPath(fileName, folderName, true).Item1;
            // Forced, so the JSON is always encrypted, matching the forced decryption in GetText.
            text = PerResIO.EncryptData(text, true);
            // The target folder is created when it is missing.
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, text);
        }

        // retrieves text
        public static string GetXmlText(string xmlName)
        {
            // The leading slash is removed so Path.Combine treats the name as relative instead of
            // rooting the result at it.
            if(xmlName.StartsWith("/"))
                xmlName = xmlName.Substring(1);

            // In the editor this is the persistent .dat when it exists, or else the project file
            // with .xml added. Elsewhere it is always the persistent .dat path.
            var soData = GetPersistanceTextResPath(xmlName, "Xml");
            var path = soData.Item1;

            if (File.Exists(path))
            {
                string text = null;
                using (var sr = new StreamReader(path))
                {
                    text = sr.ReadToEnd();
                }
                                
                // Item2 is true for persistent files. These are written with forced encryption, so
                // they are decrypted with force too.
                if (soData.Item2)
                {
                    text = PerResIO.DecryptData(text, true);
                    text = text.Trim(new char[] {'\r', '\n', ' ', '\t'});
                }

                return text;
            }

            // The bundled fallback is read only off Android. On Android a missing persistent copy
            // yields null.
            if(Application.platform != RuntimePlatform.Android) {
                string resFileName = null;
                var encryptIsActive = false;
                var filePath = "";
                
                // The editor reads the plain .xml from the project folder. A player build reads
                // the .dat from streaming assets and decrypts it without force, which actually
                // decrypts only once Init has cleared BlockEnc.
                if (IsEditor)
                {
                    resFileName = AddExtension("Xml", xmlName);
                    encryptIsActive = false;
                    filePath = Path.Combine(Application.dataPath, APP_STREAM_FOLDER_NAME, "Xml", resFileName);
                }
                    
                else
                {
                    resFileName = TryAddExtension(xmlName, EXTENSION_DAT);
                    filePath = Path.Combine(Application.streamingAssetsPath, "Xml", resFileName);
                    encryptIsActive = true;
                }
                

                string text2 = null;
                if (File.Exists(filePath))
                {
                    using (var sr = new StreamReader(filePath))
                    {
                        text2 = sr.ReadToEnd();
                        if (encryptIsActive)
                        {
                            text2 = PerResIO.DecryptData(text2);
                            text2 = text2.Trim(new char[] {'\r', '\n', ' ', '\t'});
                        }
                    }
                }

                return text2;
            }

            return null;
        }

        /// <summary>
        /// Returns the encrypted flag first and the path second, the reverse of
        /// GetPersistanceTextResPath. An existing resolved path wins. Otherwise a player build gets
        /// the streaming assets .dat path without an existence check, and Android gets a null path.
        /// </summary>
        public static (bool, string) GetPath(string fileName, string folderName)
        {
            (string path, bool encrypt) = PerResIO.GetPersistanceTextResPath(fileName, folderName);
            var filePath = path;
            
            if (File.Exists(filePath))
                return (encrypt, filePath);

            if (Application.platform != RuntimePlatform.Android)
            {
                string newFileName = null;
                var newFilePath = "";

                // In the editor the result is the path already resolved above, flagged
                // unencrypted, whether or not that file exists.
                if (IsEditor)
                {
                    newFileName = AddExtension(folderName, fileName);
                    newFilePath = Path.Combine(Application.dataPath, APP_STREAM_FOLDER_NAME, folderName, newFileName);
                    return (false,filePath);
                }
                    
                else
                {
                    newFileName = TryAddExtension(fileName, EXTENSION_DAT);
                    newFilePath = Path.Combine(Application.streamingAssetsPath, folderName, newFileName);
                   
                    return (true, newFilePath);
                }

                
            }

            return (false, null);
        }

        public static string GetText(string fileName, string folderName)
        {
            var text = (string) null;
            
            var ress = GetPath(fileName, folderName);
            // A null path comes only from GetPath on Android when no persistent file exists.
            if (ress.Item2 == null)
                return null;

            // Encrypted paths are read without an existence check, so a missing streaming .dat in
            // a player build surfaces as the exception from File.ReadAllText. Unencrypted paths
            // that are missing give null.
            if (ress.Item1) // encrypted
            {
                text = File.ReadAllText(ress.Item2);
                text = PerResIO.DecryptData(text, true);
            }
            else if(File.Exists(ress.Item2))
            {
                using (var sr = new StreamReader(ress.Item2))
                {
                    text = sr.ReadToEnd();
                }
            }

            return text;
        }

        /// <summary>
        /// Chooses the extension from the folder name: Xml gives xml, Json or Locale gives json,
        /// and anything else gives none. Example: folder Locale with name menu gives menu.json,
        /// while menu.v2 is returned as is because it contains a dot.
        /// </summary>
        private static string AddExtension(string folderName, string name)
        {
            string extension = null;
            if (!name.Contains(".")) // if name has extension, don't try to concatenate one
            {
                if (folderName.Contains("Xml"))
                    extension = "xml";
                else if ((folderName.Contains("Json") || folderName.Contains("Locale")))
                    extension = "json";
            }

            if (extension != null)
                name = name + '.' + extension;
            
            return name;
        }

        /// <summary>
        /// Adds the extension only when the name has no dot and an extension is given. Example:
        /// data with dat gives data.dat, and data.xml stays unchanged.
        /// </summary>
        private static string TryAddExtension(string fileName, string extension)
        {
            var res = fileName;
            if (!res.Contains(".") && extension != null)
                res = res + '.' + extension;

            return res;
        }

        /// <summary>
        /// Reads an XML resource from the folder Xml/rs_ followed by the current LangDm.GetLang()
        /// value. It tries the persistent or editor path first and the bundled copy second.
        /// </summary>
        public static string GetRallarexResXmlText(string xmlName)
        {
            var lang = "rs_" + LangDm.GetLang();
            var folderName = "Xml/" + lang;
            var soData = GetPersistanceTextResPath(xmlName, folderName);
            if (File.Exists(soData.Item1))
            {
                // Item2 doubles as forceEnc. Persistent files are force-decrypted, while the
                // editor project file goes through non-forced decryption, which leaves it
                // unchanged in the editor. Unlike the fallback below, this branch does not trim
                // the text.
                return PerResIO.DecryptData(File.ReadAllText(soData.Item1), soData.Item2);
            }

            if(Application.platform != RuntimePlatform.Android)
            {
                string resFileName = null;
                var encryptIsActive = false;
                var filePath = "";
                if (IsEditor)
                {
                    resFileName = AddExtension("Xml", xmlName);
                    encryptIsActive = false;
                    filePath = Path.Combine(Application.dataPath, APP_STREAM_FOLDER_NAME, folderName, resFileName);
                }
                    
                else
                {
                    resFileName = TryAddExtension(xmlName, EXTENSION_DAT);
                    filePath = Path.Combine(Application.streamingAssetsPath, folderName, resFileName);
                    encryptIsActive = true;
                }


                string text = null;
                if (File.Exists(filePath))
                {
                    using (var sr = new StreamReader(filePath))
                    {
                        text = sr.ReadToEnd();
                    }
                }
                
                // Decryption runs only on text actually read from a player build's streaming
                // assets. A missing file returns null.
                if (encryptIsActive && text != null)
                {
                    text = PerResIO.DecryptData(text, false);
                    text = text.Trim(new char[] {'\r', '\n', ' ', '\t'});
                }

                return text;
            }
            Debug.LogError(soData.Item1 + " path bos ");
            return null;
        }


        public static (string, bool) GetPersistanceTextResPath(string name, string folderName,
            bool writeFlag = false)
        {
            // Reads in the editor prefer a downloaded .dat in the persistent folder and otherwise
            // use the project file. Writes, and all reads outside the editor, go to the persistent
            // folder flagged as encrypted.
            if (!writeFlag && IsEditor)
            {
                // first add extension, so  we can GetNameWithoutExt (Path stt)
                string extension = null;
                if (!name.Contains(".")) // if name has extension, don't try to concatenate one
                {
                    if (folderName.Contains("Xml"))
                        extension = "xml";
                    else if ((folderName.Contains("Json") || folderName.Contains("Locale")))
                        extension = "json";
                }
                
                // first try to get dat file from persistent
                string phPath = Path.Combine(Application.persistentDataPath, APP_STREAM_FOLDER_NAME, folderName,
                                      Path.ChangeExtension(name, EXTENSION_DAT));
                // Path.ChangeExtension replaces any extension, so both menu and menu.xml look for
                // menu.dat here. The project-file fallback keeps menu.xml and turns menu into
                // menu.xml when the folder contains Xml.
                if (File.Exists(phPath))
                    return (phPath, true);

                if (extension != null)
                    name = name + '.' + extension;
                
                return (Path.Combine(
                    Application.dataPath,
                     APP_STREAM_FOLDER_NAME, 
                    folderName,
                    name), false);
            }
            
            // Unlike the editor branch, an existing extension is kept here: menu becomes menu.dat,
            // but menu.xml stays menu.xml. The flag is true either way.
            var path = Path.Combine(Application.persistentDataPath, APP_STREAM_FOLDER_NAME, folderName, name);
            if (!name.Contains("."))
                path = path + "." + EXTENSION_DAT;
            
            return (path, true);
        }

        /// <summary>
        /// The subfolder travels inside the name, so the file resolves under the Xml/rs_ language
        /// folder and then lms_data.
        /// </summary>
        public static string GetLmsXmlText(string xmlName)
        {
            return GetRallarexResXmlText("lms_data/" + xmlName);
        }

        public static string GetGameXmlText(string xmlName)
        {
            return GetRallarexResXmlText("games_data/" + xmlName);
        }
        
        
        
        /// <summary>
        /// forceEnc skips the editor and BlockEnc checks. Without it, the text is returned
        /// unchanged in the editor or before Init clears BlockEnc. DecryptData mirrors this, so
        /// text written with force in the editor can only be decoded with force there.
        /// </summary>
        public static string EncryptData(string text, bool forceEnc = false)
        {
            if (!forceEnc)
            {
                if (IsEditor || BlockEnc)
                    return text;
            }

            return EncryptedXmlSerializer.EncryptData(text);
        }
        
        public static string DecryptData(string text, bool forceEnc = false)
        {
            if (!forceEnc)
            {
                if (IsEditor || BlockEnc)
                    return text;
            }

            return EncryptedXmlSerializer.DecryptData(text);
        }


        /// <summary>
        /// The editor path hard-codes PostBuildStreamingAssets and a .StandaloneWindows64 subfolder
        /// instead of using APP_STREAM_FOLDER_NAME. Player builds use the root of streaming assets.
        /// </summary>
        public static string GetPlatformRelatedStreamPath(string fileName)
        {
            if (IsEditor)
            {
                return Path.Combine(Application.dataPath, "PostBuildStreamingAssets", ".StandaloneWindows64",
                    fileName);
            }
            else
            {
                return Path.Combine(Application.streamingAssetsPath, 
                    fileName);
            }
        }
    }
}
