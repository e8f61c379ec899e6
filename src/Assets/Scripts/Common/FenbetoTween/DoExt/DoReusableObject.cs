/*
 * Hides its GameObject on Awake. OnTweenStart hides it again and OnTweenEnd shows it, both when
 * called from elsewhere.
 */
using UnityEngine;

namespace Assets.Scripts.Common.FenbetoTween.DoExt
{
    public class DoReusableObject : MonoBehaviour
    {


        void Awake()
        {
            this.gameObject.SetActive(false);
        }

        // Start is called before the first frame update
        void Start()
        {

        }

        public void OnTweenStart()
        {
            this.gameObject.SetActive(false);
        }

        public void OnTweenEnd()
        {
            this.gameObject.SetActive(true);
        }




    }
}
