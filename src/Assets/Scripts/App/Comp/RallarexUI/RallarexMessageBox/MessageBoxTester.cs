/*
 * Two seconds after Start, a coroutine shows a fixed alert text through MessageBoxMed with no
 * callback.
 */
using System.Collections;
using UnityEngine;

namespace Assets.Scripts.App.Comp.RallarexUI.RallarexMessageBox
{
    public class MessageBoxTester: MonoBehaviour
    {
        void Start()
        {
            StartCoroutine(Fire());
        }
        IEnumerator Fire()
        {
            yield return new WaitForSeconds(2);
            global::App.Comp.MessageBoxMed.ShowAlert("sf asf asdf sdf asdf asfas ççöö", null);
        }
    }
}
