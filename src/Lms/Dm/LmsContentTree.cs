/*
 * Builds the content tree for one LmsName from its group in the scene tree. The constructor makes
 * one chapter per child Chapter group, keeps the intro chapter apart in introModel, and grants
 * access to nodes from the receipt and a demo allowance. It then picks, per chapter, whether the
 * first node shows an ad, and finally flattens the regular chapters into linearContentList.
 * Chapter navigation follows the order of the chapters list; node lookup and stepping use the flat
 * list. Destroy releases the chapters and nulls the lists, so no other member may be called after
 * it.
 */
using App.EvneMex;
using App.Dm;
using Assets.Scripts.App.EvneMex.Entities.GroupParams;
using Assets.Scripts.Common.Log;
using Assets.Scripts.Common.Belnovio;
using Assets.Scripts.Mdl.IAP;
using Assets.Scripts.Mdl.Media.Video.VideoDm;
using Lms.Dm.LmsContentTypes;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Lms.Dm
{
    public class LmsContentTree
    {
        public string title { get; private set; }
        public string id { get; private set; }
        public string startContentId { get; private set; }
        public string menuSceneName { get; private set; }
        public bool showIntro { get; private set; }

        public LmsName lmsName;
        /// <summary>
        /// Regular chapters in group order; the intro chapter is never added here.
        /// </summary>
        public List<LmsContentChapter> chapters;
        public LmsContentChapter introModel;
        public SceneGroupDm groupDm { get; private set; }
        public LmsBookParams lmsParams;

        /// <summary>
        /// Every node of every regular chapter in chapter order; built once, at the end of the
        /// constructor.
        /// </summary>
        public List<LmsContentNode> linearContentList { get; private set; }
        public LmsContentTree(LmsName _lmsName) {
            lmsName = _lmsName;
            chapters = new List<LmsContentChapter>();
            groupDm = ResManager.ins.dm.sceneTree.GetGroupDm(lmsName.ToString());
            title = groupDm.title;

            int sequenceCounter = 0;
            lmsParams = groupDm.GetParams<LmsBookParams>();
            // A single countdown shared by all chapters, so the demo allowance covers the whole
            // book. With 2 left, one unassigned node in chapter A and three in chapter B, A's node
            // and B's first become accessible and B's other two do not.
            var tempDemoContentCount = groupDm.guardedParams.demoContentCount;
            // Read once, so a purchase made after construction shows up only in a newly built
            // tree.
            bool hasReceipt = PaymentDm.hasReceip;
            var lmsAdsShowMethod = groupDm.guardedParams.lmsAdsShowMethod;
            bool introExists = lmsParams.hasIntro;


            if (groupDm != null) {
                var chapterDmList = groupDm.GetAllChildGroupsDm(GroupType.Chapter);
                foreach (var dm in chapterDmList) {
                    // CreateChapter is virtual and runs inside this constructor, before any
                    // derived constructor body has assigned its fields.
                    LmsContentChapter contentChapter = CreateChapter(dm);

                    // The intro chapter skips the access and ad steps and is left out of chapters,
                    // so linear lists and chapter navigation never include it.
                    if (introExists && dm.GetParams<LmsChapterParams>().intro) {
                        introModel = contentChapter;
                    } else {
                        chapters.Add(contentChapter);

                        //namaz hocası da mecburem yapıyorum ;)
                        if (lmsName != LmsName.namazHocasi) {
                            foreach (var item in contentChapter.contentList) {
                                if (!hasReceipt) {
                                    if (item.accessible == null) { //eğer değeri atanmamışsa ilk content'e izin var
                                        if (tempDemoContentCount > 0) {
                                            item.SetAccessible(true);
                                            tempDemoContentCount--;
                                        } else {
                                            item.SetAccessible(false);
                                        }
                                    } else {
                                        // A value that was already assigned, even false, is
                                        // overwritten with true without spending the demo
                                        // allowance.
                                        item.SetAccessible(true);
                                    }
                                } else {
                                    item.SetAccessible(true);
                                }
                            }
                            // Runs after every node in the chapter has its final access value.
                            contentChapter.InitAccessibleInfo();
                        }

                        if (!hasReceipt) {
                            if (lmsAdsShowMethod != LmsAdsShowMethod.None) {
                                bool showBeforeEpisode = false;
                                // The choice is drawn once per chapter when the tree is built;
                                // only the chapter's first node is flagged, and an empty chapter
                                // flags nothing.
                                if (lmsAdsShowMethod == LmsAdsShowMethod.TossUp) {
                                    showBeforeEpisode = Assets.Scripts.Common.Belnovio.RandomUtil.NextBool();
                                } else if (lmsAdsShowMethod == LmsAdsShowMethod.OneThird) {
                                    showBeforeEpisode = Assets.Scripts.Common.Belnovio.RandomUtil.NextOneThird();
                                } else if (lmsAdsShowMethod == LmsAdsShowMethod.Always) {
                                    showBeforeEpisode = true;
                                }
                                if (showBeforeEpisode) {
                                    var episode = contentChapter.contentList.FirstOrDefault();
                                    if (episode != null)
                                        episode.showAdsBeforeStart = true;
                                }
                            }
                        }
                    }

                    // The intro chapter also consumes a number, so when it comes first the first
                    // regular chapter gets index 1 and indexes can exceed list positions.
                    contentChapter.index = sequenceCounter;
                    sequenceCounter++;
                }
            } else {
                Debug.Log("null hatası " + lmsName +" isimli group node bulunamadı");
            }

            menuSceneName = lmsParams.menuScene;
            showIntro = lmsParams.hasIntro;

            // On PC a non-empty pcAssignedScene replaces menuScene.
            if (AlcConfig.isPc) {
                if (!string.IsNullOrEmpty(lmsParams.pcAssignedScene)) {
                    menuSceneName = lmsParams.pcAssignedScene;
                }
            }

            // Must follow the chapter loop, since the flat list is built only once.
            InitLinearContentList();
        }

        private void InitLinearContentList() {
            if (linearContentList == null) {
                linearContentList = new List<LmsContentNode>();
                var sizeOfChapters = chapters.Count;
                for (int chapterIterator = 0; chapterIterator < sizeOfChapters; chapterIterator++) {
                    var contentChapter = chapters[chapterIterator];
                    var contentList = contentChapter.contentList;
                    // Chapters [a, b] and [c] give [a, b, c].
                    linearContentList = linearContentList.Concat(contentList).ToList();
                }
            }
        }

        public LmsContentChapter GetChapter(string chapterName) {
            // Throws InvalidOperationException if two chapters share the name; logs an error and
            // returns null when none matches.
            var result = chapters.SingleOrDefault(x => x.Name == chapterName);
            if (result == null) {
                AlcLogger.Error(chapterName + " isimnli chapter node bulunamadı");
            }
            return result;
        }

        /// <summary>
        /// A target outside chapters, such as introModel, gives IndexOf -1, which becomes 0, so the
        /// first chapter is returned; after the last chapter the result is null.
        /// </summary>
        public LmsContentChapter GetNextChapter(LmsContentChapter target) {
            var index = chapters.IndexOf(target);
            index++;
            if (index >= chapters.Count()) {
                return null;
            } else {
                return chapters[index];
            }
        }

        /// <summary>
        /// Returns null for the first chapter and for a target not in chapters.
        /// </summary>
        public LmsContentChapter GetPrevChapter(LmsContentChapter target) {
            var index = chapters.IndexOf(target);
            index--;
            if (index < 0) {
                return null;
            } else {
                return chapters[index];
            }

        }

        /// <summary>
        /// Matches on GetScreenKey; null when nothing matches, InvalidOperationException when
        /// several do.
        /// </summary>
        public LmsContentNode GetNode(string id) {
            return linearContentList.SingleOrDefault(x => x.GetScreenKey() == id);
        }

        /// <summary>
        /// Steps across chapter boundaries because the list is flat. An unknown id gives a null
        /// node and index -1, which becomes 0, so the first node is returned; after the last node
        /// the result is null.
        /// </summary>
        public LmsContentNode GetNextLinearNode(string id) {
            var targetNode = GetNode(id);
            var index = linearContentList.IndexOf(targetNode);
            index++;
            if (index >= linearContentList.Count()) {
                return null;
            } else {
                return linearContentList[index];
            }
        }

        public virtual LmsContentChapter CreateChapter(SceneGroupDm _groupDm) {
            return new LmsContentChapter(_groupDm, lmsName);
        }

        /// <summary>
        /// Returns the first regular chapter holding a node whose scene key matches, or null if
        /// none does.
        /// </summary>
        public LmsContentChapter FindContentChapter(string contentName) {
            foreach (var chapter in chapters) {
                if (chapter.contentList != null) {
                    if (chapter.contentList.Where(x => x.sceneNode.key == contentName).Count() > 0) {
                        return chapter;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Groups chapters by the name of their group's parent, keeping chapter order; returns an
        /// empty list when none match.
        /// </summary>
        public List<LmsContentChapter> GetChaptersBySetName(string setName) {
            List<LmsContentChapter> lmsContentChapterList = new List<LmsContentChapter>();
            foreach (var item in chapters) {
                if (item.groupDm.parent.name == setName) {
                    lmsContentChapterList.Add(item);
                }
            }
            return lmsContentChapterList;
        }

        /// <summary>
        /// Copies the flat list, dropping nodes whose parent is introModel; relatedTo is not
        /// consulted here.
        /// </summary>
        public virtual List<LmsContentNode> GetRelatedContentList(LmsContentNode relatedTo) {
            var result = new List<LmsContentNode>();
            foreach (var item in linearContentList) {
                if (item.parent != introModel) {
                    result.Add(item);
                }
            }
            return result;
        }

        public virtual SceneResDm GetNextScreenDm(SceneResDm sceneDm) {
            return ResManager.ins.dm.sceneTree.GetNextScreenDm(sceneDm);
        }

        public virtual SceneResDm GetPrevScreenDm(SceneResDm sceneDm) {
            return ResManager.ins.dm.sceneTree.GetPrevScreenDm(sceneDm);
        }

        public virtual List<MimetoVideoModelBase> GetAllVideoModel() {
            List<MimetoVideoModelBase> mimetoVideoModelBaseList = new List<MimetoVideoModelBase>();
            foreach (var item in linearContentList) {
                // Nodes without a video model are skipped; order follows the flat list.
                MimetoVideoModelBase temp = item.GetMimetoVideModel();
                if (temp != null) {
                    mimetoVideoModelBaseList.Add(temp);
                }
            }
            return mimetoVideoModelBaseList;
        }

        /// <summary>
        /// Divides chunks equal to 1 by all chunks across regular chapters: [1, 0, 1] and [1] give
        /// 3 / 4 = 0.75. With no chunks the result is 0.
        /// </summary>
        public virtual float GetCompletedRatio() {
            float totalProgress = 0;
            float completedProgress = 0;

            foreach (var chapter in this.chapters) {
                if (chapter.contentList != null) {
                    foreach (var content in chapter.contentList) {
                        var contentRegDm = content.contentRegDm;
                        completedProgress += contentRegDm.progressChunks.Where(x => x == 1).Count();
                        totalProgress += contentRegDm.progressChunks.Count();
                    }
                }
            }

            float result = 0;

            if (totalProgress != 0) {
                result = completedProgress / totalProgress;
            }

            result = Mathf.Clamp01(result);
            return result;
        }

        /// <summary>
        /// Removes chapters from the front, calling Destroy on each, until the list is empty.
        /// </summary>
        public virtual void Destroy() {
            if (chapters != null) {
                while (chapters.Count() > 0) {
                    var removedItem = chapters[0];
                    removedItem.Destroy();
                    chapters.Remove(removedItem);
                }
            }

            chapters = null;
            introModel = null;
            linearContentList = null;
        }
    }
}
