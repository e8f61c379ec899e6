/*
 * Fills an existing list of EbLessonModel from a language-specific XML loaded through
 * PartialXmlLoader. For each lesson node it finds the matching chapter by scene key and sets its
 * id, type and access mode. It creates page models through a page-type map and marks at most one
 * page for an ad. When the lesson bundle has no linked files, it attaches the intro video to it.
 * It then reads resource entries and sound clusters. The loader is destroyed at the end, so each
 * ParseAs call loads the XML again.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml;
using Assets.Scripts.Common.Extensions;
using Assets.Scripts.Common.Extensions.GameObjectExt;
using Assets.Scripts.Common.Xml;
using Assets.Scripts.Mdl.IAP;
using Lms.Elifba.EbSound;
using UnityEngine;

namespace Lms.Elifba
{
    public class ElifbaDataXmlParser 
    {
        private PartialXmlLoader xloader;
        private bool usingSubXml;
        public void ParseAs(List<EbLessonModel> chapters)
        {          

            string url = "rs_" + App.Dm.LangDm.GetLang() + "/"+"lms_data/ElifbaData";
            
            xloader = new PartialXmlLoader(url, true);
            xloader.Load();
            XmlNodeList lessonListNode = xloader.partialNode.SelectNodes("lesson");
            usingSubXml = xloader.childLoaders != null && xloader.childLoaders.Count > 0;
                
           
            // Page types missing from this map are logged and skipped in the page loop.
            Dictionary<EbPageType, Type> classMap = new Dictionary<EbPageType, Type>();
            classMap[EbPageType.Intro] = typeof(EbIntroPageModel);
            classMap[EbPageType.Lecture] = typeof(EbLecturePageModel);
            classMap[EbPageType.Example] = typeof(EbExamplePageModel);
            classMap[EbPageType.Quiz] = typeof(EbQuizPageModel);
            classMap[EbPageType.Award] = typeof(EbAwardPageModel);
            classMap[EbPageType.Print] = typeof(EbPrintPageModel);
            
            int loopCount = chapters.Count;
            var hasPayment = PaymentDm.hasReceip;
            // Runs at most chapters.Count times and stops early when the XML has fewer lesson
            // nodes; extra lesson nodes are ignored.
            for (int chapterLoop = 0; chapterLoop < loopCount; chapterLoop++)
            {
                if (chapterLoop >= lessonListNode.Count)
                    break;

                XmlNode chapterNode = lessonListNode[chapterLoop];
                string type = chapterNode.Attributes["type"].Value;
                string scene = chapterNode.Attributes["scene"].Value;
                
                // Chapters are matched by scene key, not by position: the chapter whose group's
                // first scene key equals the node's scene attribute receives this node's data.
                EbLessonModel chapter = chapters.SingleOrDefault(x => x.groupDm.sceneList.First().key == scene);

                chapter.dersId = chapterNode.Attributes["id"].Int32Value(0);
                
                EbLessonType lessonType = type.ParseEnum<EbLessonType>();
                chapter.lessonType = lessonType;
       
                chapter.refSceneKey = scene;
                
                // Without a purchase receipt, a lesson's access depends on its index within its
                // parent group: Elifba lessons below freeCount are open, and Tecvid lessons below
                // freeLessonType are open. The defaults are 9 and 3, UzTargetted uses 3 and 1, and
                // PC uses 1 and 1, with UzTargetted checked first. With the defaults, an Elifba
                // lesson at index 5 is accessible while a Tecvid lesson at index 5 is blocked.
                if (!hasPayment)
                {
                    int freeCount = 9;
                    int freeLessonType = 3;
                    
                    if (AlcPreInitializer.UzTargetted)
                    {
                        freeCount = 3;
                        freeLessonType = 1;
                    }
                    else if(App.Dm.AlcConfig.isPc)
                    {
                        freeCount = 1;
                        freeLessonType = 1;
                    }
                    
                    int indexInGroup = chapter.groupDm.parent.childGroups.IndexOf(chapter.groupDm);

                    if ((lessonType == EbLessonType.Elifba && indexInGroup < freeCount) ||
                        (lessonType == EbLessonType.Tecvid && indexInGroup < freeLessonType))
                    {
                        chapter.accessibleMode = Lms.Dm.AccessibleMode.Accessible;
                    }
                    else
                    {
                        chapter.accessibleMode = Lms.Dm.AccessibleMode.Blocked;
                    }
                }
                else
                {
                    chapter.accessibleMode = Lms.Dm.AccessibleMode.Accessible;
                }
                
                XmlNodeList pageNodes = chapterNode.SelectSingleNode("pages").SelectNodes("page");
                int count = pageNodes.Count;


                // -1 means no page in this lesson gets the ad flag; it stays -1 when a receipt
                // exists or on PC.
                int randomAdIndex = -1;
                if (!PaymentDm.hasReceip && !App.Dm.AlcConfig.isPc)
                {
                    // Random.Range with int bounds excludes the upper bound, so the pick is a page
                    // index from 0 to count-1. Lessons with fewer than 4 pages drop the ad when
                    // NextOneThird returns true.
                    randomAdIndex = UnityEngine.Random.Range(0, count);
                    if (count < 4 && Assets.Scripts.Common.Belnovio.RandomUtil.NextOneThird())
                    {
                        randomAdIndex = -1;
                    }
                }
                
                for (int i = 0; i < count; i++)
                {
                    XmlNode pageNode = pageNodes[i];
                    string typeStr = pageNode.Attributes["type"].Value;

                    EbPageType pageType = typeStr.ParseEnum<EbPageType>();
                    
                    Type pageModelType;
                    if (classMap.TryGetValue(pageType, out pageModelType))
                    {
                        EbPageBaseModel pageModel = (EbPageBaseModel)Activator.CreateInstance(pageModelType);
                        pageModel.sharedView = pageNode.Attributes["sharedView"].BoolValue(true);
                        pageModel.fixedUI = pageNode.Attributes["fixedUI"].BoolValue(pageModel.fixedUI);

                        var hasViewName = pageNode.Attributes["viewName"].ValueNN();
                        // The model's own viewName is kept unless the attribute is non-empty.
                        if(!string.IsNullOrEmpty(hasViewName))
                        {
                            pageModel.viewName = hasViewName;
                        }

                        pageModel.pageType = pageType;
                        // pageIndex is the XML position, so skipped unmapped page nodes leave gaps
                        // in the indices of the list.
                        pageModel.pageIndex = i;
                        pageModel.Parse(pageNode);
                        
                        // The ad flags are set after Parse, so they replace any value Parse
                        // assigned; adShownOnce always starts false.
                        if (i == randomAdIndex)
                        {
                            pageModel.showAdFlag = true;
                        }
                        else
                        {
                            pageModel.showAdFlag = false;
                        }
                        pageModel.adShownOnce = false;
                        
                        chapter.pageModelList.Add(pageModel); 
                    }
                    else
                    {
                        Debug.LogError(typeStr + " adında page type maplanmemis");
                    }
                }

                // Runs after the page loop so the intro page model parsed above can be found.
                var sceneRes = chapter.groupDm.FindSceneChild(chapter.refSceneKey, true);
                sceneRes.InitSceneBundlesDm();
                var elifbaBundle = sceneRes.GetBundleByTag("eb");
                // The intro video is attached only when the eb bundle has no linked files. Its
                // local path, server path and byte size for the chosen quality form a single
                // BundleLinkedFileDm.
                if (elifbaBundle.linkedFileList == null)
                {
                    var introPage = chapter.GetPageModel<EbIntroPageModel>();
                    if (introPage != null)
                    {
                        var clipModel = introPage.videoModel;
                        string loc = clipModel.localFileInfo.GetValidLocalPath();
                        
                        Assets.Scripts.Mdl.Media.Video.VideoDm.VideoQuality videoQuality = Assets.Scripts.Mdl.Media.Video.VideoDm.VideoQuality.High;
                        // Without a valid local path, the High entry of pathMap is used on both
                        // branches, and High is also the key for the size.
                        if (loc == null)
                        {
                            if (App.Dm.AlcConfig.isPc)
                            {
                                loc = clipModel.localFileInfo.pathMap[Assets.Scripts.Mdl.Media.Video.VideoDm.VideoQuality.High];
                                videoQuality = Assets.Scripts.Mdl.Media.Video.VideoDm.VideoQuality.High;
                            }
                            else
                            {
                                loc = clipModel.localFileInfo.pathMap[ Assets.Scripts.Mdl.Media.Video.VideoDm.VideoQuality.High];
                                videoQuality = Assets.Scripts.Mdl.Media.Video.VideoDm.VideoQuality.High;
                            }
                        }
                        
                        var linkedFile = new App.EvneMex.BundleLinkedFileDm(loc,
                            clipModel.GetServerPath(), (ulong)clipModel.sizeMap[videoQuality]);
                        
                        elifbaBundle.SetLinkedFiles(new []{linkedFile});
                    }
                }
            
                
                XmlNode resNode = chapterNode.SelectSingleNode("resources");
                
                // Resource parsing is skipped when the lesson has no resources node or that node
                // has no children, which leaves resInfoDic unchanged.
                if(resNode != null && resNode.HasChildNodes)
                    ParseResNodes(chapter, resNode, chapterLoop);

            }
            
            xloader.Destroy();
            xloader = null;
        }
  

       /// <summary>
       /// Atlas and spread entries go to resInfoDic keyed by their key attribute, so a repeated key
       /// keeps the last entry. Each soundCluster becomes an EbSoundClusterDm holding its
       /// fragments.
       /// </summary>
       private void ParseResNodes(EbLessonModel lessonModel, XmlNode resNode, int lessonIndex)
       {
           XmlNodeList atlasList = resNode.SelectNodes("atlas");
           XmlNodeList spreadList = resNode.SelectNodes("spread");
           XmlNodeList spreadSoundList = resNode.SelectNodes("soundCluster");
           int atlasNodeCount = atlasList.Count;
           for (int i = 0; i < atlasNodeCount; i++)
           {
               XmlNode atlKeyNode = atlasList[i];
               string atlKeyStr = atlKeyNode.Attributes["key"].Value;
               string atlName = atlKeyNode.Attributes["name"].Value;
               int maxHeight = atlKeyNode.Attributes["maxHeight"].Int32Value(0);
               var resInfo = new EbResNodeInfo() {key = atlKeyStr, name = atlName, nodeType = EbResNodeType.Atlas, maxHeight = maxHeight};
               lessonModel.resInfoDic[atlKeyStr] = resInfo;
           }
           
           int spreadCount = spreadList.Count;
           for (int i = 0; i < spreadCount; i++)
           {
               XmlNode atlKeyNode = spreadList[i];
               string atlKeyStr = atlKeyNode.Attributes["key"].Value;
               string atlName = atlKeyNode.Attributes["name"].Value;
               int maxHeight = atlKeyNode.Attributes["maxHeight"].Int32Value(0);
               var resInfo = new EbResNodeInfo() {key = atlKeyStr, name = atlName, nodeType = EbResNodeType.Spread, maxHeight = maxHeight};
               lessonModel.resInfoDic[atlKeyStr] = resInfo;
           }


           int soundClusterCount = spreadSoundList.Count;
           if (soundClusterCount > 0)
           {
               // A new fragment dictionary is created only when clusters exist, and it replaces
               // any previous one; lessons without clusters keep whatever soundFragmentList
               // already held.
               lessonModel.soundFragmentList = new Dictionary<string, EbSoundFragment>();
               for (int i = 0; i < soundClusterCount; i++)
               {
                   var soundNode = spreadSoundList[i];
                   
                   var clusterDm = new EbSoundClusterDm(soundNode.Attributes["name"].Value);
                   // Every child node is read as a fragment. Fragments are also indexed
                   // lesson-wide by name, so a later duplicate name wins in soundFragmentList
                   // while both stay in their cluster's list.
                   XmlNodeList fragmentNodeList = soundNode.ChildNodes;
                   int fragNodeCount = fragmentNodeList.Count;
                   for (int j = 0; j < fragNodeCount; j++)
                   {
                       var fragmentNode = fragmentNodeList[j];
                       string refName = fragmentNode.Attributes["name"].Value;
                       float startPlayerTime = GetPlayerTime(fragmentNode.Attributes["start"]);
                       float endPlayerTime = GetPlayerTime(fragmentNode.Attributes["end"]);

                       var frag = new EbSoundFragment()
                       {
                           refName = refName, 
                           startTime = startPlayerTime,
                           endTime = endPlayerTime,
                           parent = clusterDm
                       };
                       clusterDm.fragmentList.Add(frag);
                       lessonModel.soundFragmentList[refName] = frag;
                   }

                   // This second pass fills missing ends: a fragment whose endTime is 0 takes the
                   // next fragment's start, except the last one, which keeps 0. E.g. starts 0, 1.5
                   // and 3 without ends become 0–1.5, 1.5–3 and 3–0.
                   for (int j = 0; j < fragNodeCount; j++)
                   {
                       var frag = clusterDm.fragmentList[j];
                       if (frag.endTime == 0 && j != fragNodeCount-1)
                       {
                           var nextFrag = clusterDm.fragmentList[j + 1];
                           frag.endTime = nextFrag.startTime;
                       }
                   }
               }
           }
       }

       /// <summary>
       /// Accepts plain seconds or a clock form. Commas become dots, so "1,5" parses as 1.5 with
       /// invariant culture, and a null value gives 0.
       /// </summary>
       private float GetPlayerTime(XmlAttribute xmlAttribute)
       {
           var hasVal = xmlAttribute.ValueNN();
           if (hasVal == null)
           {
               return 0;
           }

           hasVal = hasVal.Replace(",", ".");
           if (hasVal.Contains(":"))
               return GetTimeFromPlayerTime(hasVal);
           return GetFloatVal(hasVal);
       }

       private float GetFloatVal(string stringVal)
       {
           return float.Parse(stringVal, NumberStyles.Any, CultureInfo.InvariantCulture);
       }
       
       /// <summary>
       /// Splits on ':' and reads hours, minutes and seconds from three parts, minutes and seconds
       /// from two, or seconds from one. E.g. "01:02.5" gives 62.5 and "1:00:03" gives 3603. Only
       /// the seconds part of a multi-part value goes through GetFloatVal; hours, minutes and a
       /// lone part use float.Parse with the current culture.
       /// </summary>
       public float GetTimeFromPlayerTime(string playerTime)
       {
           if (string.IsNullOrEmpty(playerTime))
           {
               return 0;
           }

           float hours = 0;
           float minutes = 0;
           float seconds = 0;

           var split = playerTime.Split(':');

           if (split.Length == 3)
           {
               hours = float.Parse(split[0]);
               minutes = float.Parse(split[1]);
               seconds = GetFloatVal(split[2]);
           }
           else if (split.Length == 2)
           {
               minutes = float.Parse(split[0]);
               seconds = GetFloatVal(split[1]);
           }
           else
           {
               seconds = float.Parse(split[0]);
           }

           return seconds + (minutes * 60) + (hours * 60 * 60);
       }
    }
}
