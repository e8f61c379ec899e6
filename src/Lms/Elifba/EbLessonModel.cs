/*
 * Lesson-level container for one content chapter. It holds the lesson's page models, resource info
 * keyed by string and sound fragments. Pages are looked up by their exact runtime type. Video
 * content nodes are de-duplicated by server path and cached on the first call. Destroy tears down
 * every page and sound fragment and then drops the collections.
 */
using System.Collections.Generic;
using System.Linq;
using App.EvneMex;
using App.Dm;
using Assets.Scripts.Mdl.Media.Video.VideoDm;
using Lms.Dm;
using Lms.Elifba.EbSound;



namespace Lms.Elifba
{
    public class EbLessonModel : LmsContentChapter
    {
        public EbLessonType lessonType;

        public string refSceneKey;

        public List<EbPageBaseModel> pageModelList;


        /// <summary>
        /// Şuan tek resource tipi olduğundan sadece string 'key' kullanıldı.
        /// </summary>
        public Dictionary<string, EbResNodeInfo> resInfoDic;

        /// <summary>
        /// Kitap ile ilgili sesler
        /// </summary>
        public Dictionary<string, EbSoundFragment> soundFragmentList;

        public int dersId;

        /// <summary>
        /// soundFragmentList is left null here. Destroy checks for null before using it.
        /// </summary>
        public EbLessonModel(SceneGroupDm _groupDm, LmsName _lmsName)
            : base(_groupDm, _lmsName)
        {
            pageModelList = new List<EbPageBaseModel>();
            resInfoDic = new Dictionary<string, EbResNodeInfo>();
            // The cache starts empty so that GetUniqVideoNodes builds it on first call,
            // filtering by path.
            _uniqVideoContentList = null;
        }

        public override LmsContentNode CreateContentNode(SceneResDm sceneDm)
        {
            return new ElifbaContentNode(sceneDm);
        }


        /// <summary>
        /// Matches the exact type only, so subclasses of T are not found. Returns null when no page
        /// matches, and SingleOrDefault throws when two pages of type T exist.
        /// </summary>
        public T GetPageModel<T>() where T : EbPageBaseModel
        {
            var typeofT = typeof(T);
            return pageModelList.SingleOrDefault(x => x.GetType() == typeofT) as T;
        }

        /// <summary>
        /// The filter is lazy: it runs when the result is enumerated, over the list's contents at
        /// that time.
        /// </summary>
        public IEnumerable<T> GetPageModels<T>() where T : EbPageBaseModel
        {
            var typeofT = typeof(T);
            return pageModelList.Where(x => x.GetType() == typeofT).Cast<T>();
        }

        public override VideoFileInfo GetVideoFileInfo()
        {
            return base.GetVideoFileInfo();
        }

        /// <summary>
        /// Keeps every non-null video model in content order, duplicates included.
        /// </summary>
        public override List<MimetoVideoModelBase> GetUniqVideoModels()
        {
            var chlist = contentList.ToList();
            var res = new List<MimetoVideoModelBase>();
            var urlList = new List<string>();
            chlist.ForEach(nod =>
            {
                var mimetoMod = nod.GetMimetoVideModel();
                if (mimetoMod != null)
                {
                    res.Add(mimetoMod);
                }
            });

            return res;
        }

        /// <summary>
        /// The first call builds the cache and later calls return the same list, even if
        /// contentList changes afterwards. For example, nodes whose paths are A, B, A give the
        /// first two nodes.
        /// </summary>
        public override List<LmsContentNode> GetUniqVideoNodes()
        {
            if (_uniqVideoContentList == null)
            {
                var chlist = contentList;
                var res = new List<LmsContentNode>();
                var urlList = new List<string>();
                var i = 0;
                chlist.ForEach(nod =>
                {
                    var mimetoMod = nod.GetMimetoVideModel();
                    if (mimetoMod != null)
                    {
                        var path = mimetoMod.definedServerPath;
                        if (!urlList.Contains(path))
                        {
                            urlList.Add(path);                        
                            res.Add(nod);
                        } 
                        i++;
                    }
                });
                _uniqVideoContentList = res;
            }
            return _uniqVideoContentList;
        }

        /// <summary>
        /// The base teardown runs first. Each page is then destroyed before it is removed from the
        /// list, and the list is set to null, so the page lookups cannot be used after this call.
        /// </summary>
        public override void Destroy()
        {
            base.Destroy();
            if (pageModelList != null)
            {
                while (pageModelList.Count > 0)
                {
                    pageModelList[0].Destroy();
                    pageModelList.RemoveAt(0);
                }

                pageModelList = null;
            }

            resInfoDic = null;
            if (soundFragmentList != null)
            {
                foreach (var sf in soundFragmentList)
                {
                    sf.Value.Destroy();
                }

                soundFragmentList = null;
            }
        }
    }
}
