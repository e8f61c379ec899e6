/*
 * Fills one row of the video list for an LMS group. InitItem builds a temporary LmsDataService for
 * the group and collects the intro and chapters. It sums their video durations, sizes and
 * downloaded sizes, then shows "downloaded MB / total MB" and the total duration. The service is
 * then destroyed. The icon stays hidden until SetIcon supplies a sprite.
 */
using App.EvneMex;
using Assets.Scripts.Common.Extensions;
using Assets.Scripts.Common.Utils;
using Assets.Scripts.Mdl.Lms.Services;
using Lms.Dm;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Mdl.SettingsWindow.subPanels.videoPanel
{
    public class RallarexSwVidListItem : MonoBehaviour
    {

        public Text labelText;
        public Text durationText;
        public Text sizeText;
        public Image iconImg;
        public SceneGroupDm model;

        void Start()
        {

        }

        public void SetIcon(Sprite sprite)
        {

            iconImg.gameObject.SetActive(true);

            iconImg.sprite = sprite;

        }

        public void InitItem(SceneGroupDm model)
        {
            this.model = model;

            // Hidden until the list view loads a sprite; a group without an icon keeps it hidden.
            iconImg.gameObject.SetActive(false);

            var treeDb = new LmsDataService();
            treeDb.InitContentTreeMap();
            labelText.text = model.title;
            treeDb.InitLmsDm(model.name);

            var tree = treeDb.treeDm;

            // GetRange copies the list, so inserting the intro does not change tree.chapters.
            var treeChildList = tree.chapters.GetRange(0, tree.chapters.Count);
            if (tree.introModel != null)
            {
                treeChildList.Insert(0, tree.introModel);
            }

            long totalDownloadedSize = 0;
            long totalVideoSize = 0;
            long totalVideoDuration = 0;

            foreach (var child in treeChildList)
            {
                var childModel = child.groupDm;

                var childTotalDuration = child.GetTotalVideoDuration();
                var childTotalSize = child.GetTotalVideoSize();
                // Despite its name, this value is summed into the downloaded size, not the
                // duration.
                var downloadedSeconds = (long)child.GetDownloadedVideoSize();

                totalDownloadedSize += downloadedSeconds;
                totalVideoDuration += childTotalDuration;
                totalVideoSize += childTotalSize;
            }

            var totalSizeMegaString = UnitUtils.ConvertByteToMB(totalVideoSize).ToString();
            var downloadedSizeMegaString = UnitUtils.ConvertByteToMB(totalDownloadedSize).ToString();

            sizeText.text = $"{downloadedSizeMegaString}MB / {totalSizeMegaString}MB";

            // The summed duration is read as seconds; for example, 3725 becomes a TimeSpan of 1 h
            // 2 min 5 s.
            var ts = System.TimeSpan.FromSeconds(totalVideoDuration);
            durationText.text = ts.ToPlayerString();


            // Only the temporary service built here is destroyed.
            treeDb.DestroySelf();
            treeDb = null;

        }

    }
}
