/*
 * Thumbnail button for one timeline cue of one part. It shows the cue's image and title and fades
 * its band image between an active and an inactive color.
 */
using Assets.Scripts.Mdl.Lms.Namaz.NamazModel.Entities;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace Assets.Scripts.Mdl.Lms.Namaz.NamazPlayer.ThumbView {
    public class NamazThumbImgButton : MonoBehaviour {
        public bool isActiveState = false;
        public Image bandImg;
        int orderIndex;
        public NhTimelineNode node;
        public NhContentPartVm contentPart;

        void Awake() {
        }

        // Start is called before the first frame update
        void Start() {
            
        }

        /// <summary>
        /// Expects a Button on the same object whose Image takes the sprite and a Text child for
        /// the title; orderIndex is the button's position in the panel's list.
        /// </summary>
        internal void InitButton(NhTimelineNode cueItem, Sprite sp, NhContentPartVm partDm, int orderIndex) {
            this.orderIndex = orderIndex;
            this.node = cueItem;
            contentPart = partDm;
            var btn = this.GetComponent<Button>();
            btn.GetComponent<Image>().sprite = sp;
            btn.GetComponentInChildren<Text>().text = cueItem.title;
        }

        /// <summary>
        /// Both state changes tween bandImg over 0.8 s; isActiveState lets the panel reset only
        /// buttons that are lit.
        /// </summary>
        public void AddActiveState() {
            isActiveState = true;
            Color _color;
            ColorUtility.TryParseHtmlString("#018E60D4", out _color);
            this.bandImg.DOColor(_color, 0.8f);
        }

        public void RemoveActiveState() {
            isActiveState = false;
            Color _color;
            ColorUtility.TryParseHtmlString("#22222299", out _color);
            this.bandImg.DOColor(_color, 0.8f);
        }
    }
}
