/*
 * Holds a RectTransform reference; its Start and Awake do nothing.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Games.KareYapboz {
    public class KareYapbozExtensionView : MonoBehaviour {
        public RectTransform rectTr;
        private void Start() {
        }
        private void Awake() {
        }
    }
}
