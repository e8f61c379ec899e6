/*
 * Builds the single namaz chapter from parsed XML data and decides which of its video nodes are
 * playable. The constructor parses the data into namazDm and turns each part into a video scene.
 * Each scene's parameters come from the part's XML child elements plus its source URL, and the
 * group is wrapped in a NamazContentChapter. It then resolves each node's part names back to
 * parsed parts and marks nodes accessible depending on whether a purchase receipt exists. Destroy
 * releases namazDm after the base teardown.
 */
using System.Collections.Generic;
using System.Linq;
using Lms.Dm;
using System.Xml;
using App.EvneMex;
using App.Dm;
using Assets.Scripts.Mdl.IAP;
using Assets.Scripts.Mdl.Lms.Namaz.NamazModel.Entities;
using Assets.Scripts.Mdl.Media.Video.VideoDm;
using Assets.Scripts.Mdl.Lms.Namaz.NamazPlayer;

namespace Assets.Scripts.Mdl.Lms.Namaz.NamazModel {
    public class NamazContentTree : LmsContentTree {
        public NamazDm namazDm;
        public NamazContentTree(LmsName name) : base(name) {

            var parser = new NamazDataXmlParser();
            namazDm = parser.Parse();
            // Localized title of the chapter group.
            var namazNodeName = Lcl("abdest_namaz");
            var partsGroupDm = new SceneGroupDm("parts", GroupType.Chapter, namazNodeName);
            var groupParams = new LmsChapterParams();
            groupParams.fileList = new Dictionary<string, BundleFileNamePair>();
            groupParams.fileList.Add("iconFile", new BundleFileNamePair() { bundleName = "lms_menu_namaz", name = "01_abdestin_alinisi" });
            partsGroupDm.groupParams = groupParams;

            foreach (var val in namazDm.parts) {
                var sceneDm = new SceneResDm(val.id, val.id, partsGroupDm);
                // Marks every generated scene as a video, so NamazContentChapter counts it among
                // its videos.
                sceneDm.sceneParams.sceneParams.Add("type", "LmsContentVideo");
                var partNode = val.nod.ChildNodes;
                for (var i = 0; i < partNode.Count; i++) {
                    XmlNode data = partNode[i];

                    // Each XML child becomes one scene parameter, named by its key attribute and
                    // valued by its inner text; a child without a key attribute makes the indexer
                    // return null and the .Value read throws.
                    var key = data.Attributes["key"].Value;
                    var val2 = data.InnerText;
                    sceneDm.sceneParams.sceneParams.Add(key, val2);
                }
                // Drops the XML node reference once its values are copied into the scene.
                val.nod = null;
                var url = val.source;
                
                sceneDm.sceneParams.sceneParams.Add("url", url);
                partsGroupDm.sceneList.Add(sceneDm);
            }

            var chapter = new NamazContentChapter(partsGroupDm, LmsName.namazHocasi);

            chapter.accessibleMode = AccessibleMode.SemiBlocked;
            chapters.Add(chapter);

            var hasPayment = PaymentDm.hasReceip;
            _ = groupDm.guardedParams.lmsAdsShowMethod;
            foreach (var chapt in this.chapters) {

                foreach (var node in chapt.contentList) {
                    var namazNode = node as NamazLmsContentNode;
                    if (namazNode.hasContentParts) {
                        var dList = namazNode as NamazLmsContentNode;
                        dList.partList = new List<NhContentPartVm>();
                        // The node's "parts" parameter lists part ids. Each id is matched to a
                        // parsed part, giving a view model with its position; an unmatched id
                        // gives a part with a null model, and an id matching two parts makes
                        // SingleOrDefault throw.
                        var pList = node.sceneNode.sceneParams.GetStringArray("parts");
                        var index = 0;
                        foreach (var partName in pList) {
                            var target = namazDm.parts.SingleOrDefault(x => x.id == partName);
                            var vm = new NhContentPartVm() {
                                model = target,
                                index = index,
                            };
                            dList.partList.Add(vm);
                            index++;
                        }
                    }

                    // Without a receipt, nodes with no accessible value are locked and skip the
                    // unlock below; nodes that already have a value, and every node when a receipt
                    // exists, are set accessible.
                    if (!hasPayment) {
                        if (namazNode.accessible == null) {
                            namazNode.SetAccessible(false);
                            continue;
                        }
                            
                    }
                    namazNode.SetAccessible(true);
                }
                // Runs after every node of the chapter has its accessibility set.
                chapt.InitAccessibleInfo();
            }

        }
        /// <summary>
        /// Creates a NamazContentChapter for the given group, always with the namazHocasi name.
        /// </summary>
        public override LmsContentChapter CreateChapter(SceneGroupDm _groupDm) {
            return new NamazContentChapter(_groupDm, LmsName.namazHocasi); 
        }

        string Lcl(string key) {
            return LangDm.ins.Lcl(key, null);
        }

        /// <summary>
        /// namazDm is destroyed only once; a second call finds it null.
        /// </summary>
        public override void Destroy() {
            base.Destroy();
            if (namazDm != null) {
                namazDm.Destroy();
                namazDm = null;
            }
        }
    }
}
