/*
 * One namaz menu tab. It animates its own width between closedWidth and openWidth over 0.7 seconds
 * and opens or closes its paired NamazMenuTabPanel. ShowButton and HideButton do nothing while
 * NamazMenuTabManager.lockComp is true. The manager sets panelWidth before calling ShowButton.
 */
using DG.Tweening;
using UnityEngine;

namespace Assets.Scripts.Mdl.Lms.Namaz.NamazMenu {
    public class NamazMenuTabButton : MonoBehaviour {
    
        public float openWidth;
        public float closedWidth;
        public bool isOpen;
        private RectTransform trans;
        public NamazMenuTabPanel panel;
        internal float panelWidth;

        private void Start() {
            isOpen = false;
            // trans is null until Start runs, so GetWidth, HideButton and ShowButton depend on
            // Start having run first.
            trans = this.GetComponent<RectTransform>();
        }

        internal float GetWidth() {
            return trans.sizeDelta.x;
        }

        internal void HideButton() {
            if (NamazMenuTabManager.lockComp) {
                return;
            }
            
            trans.DOSizeDelta(new Vector2(closedWidth, trans.sizeDelta.y), 0.7f);
            panel.HidePanel();
            isOpen = false;
        }

        internal void ShowButton() {
            if (NamazMenuTabManager.lockComp) {
                return;
            }
            
            trans.DOSizeDelta(new Vector2(openWidth, trans.sizeDelta.y), 0.7f);
            // Copied before ShowPanel because ShowPanel reads panel.panelWidth to set its target
            // width.
            panel.panelWidth = panelWidth;
            panel.ShowPanel();
            isOpen = true ;
        }
    }
}
