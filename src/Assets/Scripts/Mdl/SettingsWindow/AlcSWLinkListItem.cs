/*
 * Handles a clickable settings link row. SetModel stores the link data, and the click listener is
 * added in Start. A click either runs the model's named action or opens its URL.
 */
using Assets.Scripts.Mdl.IAP;
using UnityEngine;

namespace Assets.Scripts.Mdl.SettingsWindow
{
    public class AlcSWLinkListItem : MonoBehaviour
    {
        public AlcSettingsLinkVm model;

        public void SetModel(AlcSettingsLinkVm model)
        {
            this.model = model;
        }

        void Start()
        {
            GetComponent<UnityEngine.UI.Button>().onClick.AddListener(OnClickHandler);
        }

        private void OnClickHandler()
        {
            // Any non-empty action prevents the URL from opening. Only "restorePurchase" does
            // anything; other action values are ignored.
            if (!string.IsNullOrEmpty(model.action))
            {
                if (model.action == "restorePurchase")
                {
                    PaymentDm.instance.GetListenerOfType<StorePaymentListener>().RestorePurchases();
                }
                return;
            }
            Debug.Log("url : " + model.url);
            Application.OpenURL(model.url);
        }

        private void OnDestroy()
        {
            // Dropping the model reference on destroy lets the row's data be released along with
            // the object.
            model = null;
        }
    }
}
