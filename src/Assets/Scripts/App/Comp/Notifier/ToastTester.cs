/*
 * Test MonoBehaviour that, on Start, shows three toasts two seconds apart through Toast.Show. They
 * are a short warning, a longer error and a much longer message with a 1225-second duration and
 * font size 55. The coroutine uses scaled-time WaitForSeconds between the toasts.
 */
using System.Collections;
using UnityEngine;
namespace Assets.Scripts.App.Comp.Notifier
{
    public class ToastTester : MonoBehaviour
    {
        // Use this for initialization
        void Start()
        {
            StartCoroutine(BeginTest());
        }

        IEnumerator BeginTest()
        {
            yield return new WaitForSeconds(2f);
            Toast.Show("merhaba ", 3f, ToastType.WARNING);

            yield return new WaitForSeconds(2f);
            Toast.Show("merhaba dostum nasıl gidiyor 222222222222222222222222222222 324234444444444444444444444 555555555555555555", 3f, ToastType.ERROR);

            yield return new WaitForSeconds(2f);
            Toast.Show("merhaba dostum nasıl gidiyor 222222222222222222222222222222 324234444444444444444444444 555555555555522222222222222 324234444444444444444444444 555555555555555555 hi there", 1225f,ToastType.MESSAGE,55);
        }
    }
}
