/*
 * ShowAd starts a coroutine on this component that waits 0.25 s. placementId defaults to "video"
 * and can be set in the Inspector.
 */
using System.Collections;
using UnityEngine;
namespace Assets.Scripts.Mdl.CaltaRex { 
    public class UnityAdsManager : MonoBehaviour
    {
        public string placementId = "video";

        public void ShowAd()
        {
            StartCoroutine(ShowAdWhenReady());
        }

        IEnumerator ShowAdWhenReady()
        {
            yield return new WaitForSeconds(0.25f);
        }
    }
}
