/*
 * Fills a chapter button from a chapter model and its registration record. It sets the title, an
 * icon sprite loaded through the resource manager from the chapter's params, and the visibility of
 * the new band and the lock panel.
 */
using App.EvneMex;
using App.Dm;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Mdl.Lms.lmsComp.lmsUI.buttons
{
	public class LmsChapterButton : MonoBehaviour
	{
		public Text contentText;
		public Image buttonImage;
		public Image newBandImage;
		public Image starsImage;
		public GameObject lockPanel;

		public void ChapterModel(SceneGroupDm chapterModel,LmsChapterRegDm regDm)
		{
			contentText.text = chapterModel.title;
			var iconFile = chapterModel.GetParams<LmsChapterParams>().GetIconFile();
			var spr = ResManager.ins.LoadAsset<Sprite>((BundleFileNamePair) iconFile);
			buttonImage.sprite = spr;
			
			// Both flags only ever hide their element here and never show it, so the prefab's
			// active state is what displays them.
			if (!regDm.isNew) {
				newBandImage.gameObject.SetActive(false);
			}

			if (!regDm.isLocked) {
				lockPanel.SetActive(false);
			}
		}
	}
}
