/*
 * Scrollable content panel for one namaz tab. It builds list items from LmsContentNode entries,
 * optionally grouped under header separators, and each item fires a ContentPlayCommand when
 * clicked. The panel's width animates over 0.7 seconds, to 0 when hidden and to panelWidth when
 * shown.
 */
using System.Collections.Generic;
using Lms.Dm;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Assets.Scripts.Common.Extensions;
using Assets.Scripts.Mdl.Media.Video.PlayList;
using Assets.Scripts.Mdl.Media.Video.Utils;
using Assets.Scripts.Mdl.Media.Video.VideoDm;
using App.EvneMex;
using Assets.Scripts.App.Commands;
using App.Dm;
using UnityEngine.Serialization;

namespace Assets.Scripts.Mdl.Lms.Namaz.NamazMenu {
    public class NamazMenuTabPanel : MonoBehaviour {
        public MIMETOPlayListItem listItemPrefab;
        public Text titleText;
        public bool isOpen;
        public GameObject seperatorPrefab;
        private RectTransform trans;
        private RectTransform childTrans;
        public GameObject holderPanel;
        internal float panelWidth;
        public GameObject scrollContent;

        // Start is called before the first frame update
        void Start() {
            // The rect transforms are cached here, so HidePanel and ShowPanel depend on Start
            // having run.
            isOpen = false;
            trans = this.GetComponent<RectTransform>();
            childTrans = holderPanel.GetComponent<RectTransform>();
        }

        internal float GetWidth() 
        {
            // Needs a Button component on this object, whose RectTransform supplies the width.
            return gameObject.GetComponent<Button>().GetComponent<RectTransform>().rect.width;
        }

     

        internal void InsertDataList(List<LmsContentNode> contentList , string headerText = null) {
            // A null header adds no separator. Any other value, even an empty string, adds one
            // whose child "Text" shows it.
            if (headerText != null) {
                var seperator = Instantiate(seperatorPrefab, scrollContent.transform, false);
                seperator.transform.Find("Text").GetComponent<Text>().text = headerText;
            }
            // Items are appended in list order after any separator, so insertion order is display
            // order.
            foreach (var content in contentList) {
                InsertContentNode(content);
            }
        }
        
        public void InsertContentNode(LmsContentNode content) {
            // Content whose scene node is "BilgiYarismasiGame" gets no list item.
            if (content.sceneNode.name== "BilgiYarismasiGame") {
                return;
            }
            var item = Instantiate(listItemPrefab, scrollContent.transform, false);
            var iconKey = content.sceneNode.sceneParams.GetStringValue("icon");
            // The icon key comes from the scene's "icon" parameter and is looked up in the
            // "lms_menu_namaz" bundle. The sprite is applied only if the bundle has the file and
            // the load returns a sprite.
            var bundle = ResManager.ins.bundleManager.GetBundle("lms_menu_namaz");

            item.InitView(content);
            if (bundle.HasFile(iconKey)) {
                var resImgObj = bundle.LoadAsset<Sprite>(iconKey);
                if (resImgObj != null) {
                    item.coverImage.sprite = resImgObj;
                }
            }

            // The click sends the parent scene node's name as chapterName and the node's key as
            // contentName.
            item.GetComponent<Button>().onClick.AddListener(() => {
                global::App.EvneMex.Facade.ins.Fire<ContentPlayCommand>(new ContentPlayCommand() {
                    chapterName = content.sceneNode.parent.name,
                    contentName = content.sceneNode.key
                });
            });
        }
        

        internal void HidePanel() {
            // Only the width collapses to 0; the height is kept.
            trans.DOSizeDelta(new Vector2( 0 , trans.sizeDelta.y), 0.7f);
            isOpen = false;
        }

        internal void ShowPanel() {
            
            // The inner holder takes the full width at once while the outer rect animates to it,
            // so the content is laid out at its final width as the panel opens.
            childTrans.sizeDelta= new Vector2( panelWidth , childTrans.sizeDelta.y);
            trans.DOSizeDelta(new Vector2( panelWidth , trans.sizeDelta.y), 0.7f);
            isOpen = true;
        }

   
    }
}
