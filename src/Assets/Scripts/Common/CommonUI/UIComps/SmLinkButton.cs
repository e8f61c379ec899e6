/*
 * Opens the configured url through Application.OpenURL whenever the Button on the same GameObject
 * is clicked.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Common.CommonUI.UIComps
{
    public class SmLinkButton : MonoBehaviour
    {
        public string url;

        private void Awake()
        {
            
        }
        
        private void Start()
        {
            // A Button must be on this same GameObject, and the click listener is added once, in
            // Start.
            Button btn = GetComponent<Button>();
            btn.onClick.AddListener(HandleClick);
        }

        private void HandleClick()
        {
            Application.OpenURL(url);
        }
    }
}
