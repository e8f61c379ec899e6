/*
 * Deactivates every GameObject in hideList about 2.1 seconds after HideAction is called, using a
 * coroutine that runs on this component.
 */
using App.EvneMex;
using System.Collections;
using UnityEngine;




namespace Assets.Scripts.Mdl.MapMenu.MapMenuComps
{
  public class HideOtherMapItem : MonoBehaviour {
    public GameObject[] hideList;

    public void HideAction() {
      StartCoroutine(HideNextFrame());
    }

    IEnumerator HideNextFrame() {
      yield return new WaitForSeconds(2.1f);
      if (hideList != null && hideList.Length > 0) {
        foreach (var item in hideList) {
          item.gameObject.SetActive(false);
        }
      }
    }
  }
}
