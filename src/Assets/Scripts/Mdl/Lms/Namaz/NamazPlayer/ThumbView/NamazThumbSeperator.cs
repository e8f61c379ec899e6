/*
 * Header label between groups of thumbnails; it only shows its text, and the panel keeps the part
 * that a click opens.
 */
using Assets.Scripts.Mdl.Lms.Namaz.NamazModel.Entities;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace Assets.Scripts.Mdl.Lms.Namaz.NamazPlayer.ThumbView {
    public class NamazThumbSeperator : MonoBehaviour {
        void Awake() {
        }
        void Start() {
        
        }

        internal void InitButton(NhContentPartVm targetPart, string label) {
            this.GetComponentInChildren<Text>().text = label;                
        }


    }
}
