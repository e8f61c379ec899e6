/*
 * Holds the cover and front images of the desktop background. ScaleView sets a uniform local scale
 * on the front image only, so the cover keeps its size.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.App.Comp.AlcUI.UILayout.DeskopLayout
{
    public class DeskopBackView : MonoBehaviour
    {
        public Image coverImage;
        public Image frontImage;
        void Awake()
        {

        }
        // Start is called before the first frame update
        void Start()
        {
        }

        public void ScaleView(float val)
        {
            var rect = frontImage.GetComponent<RectTransform>();
            rect.transform.localScale = new Vector3(val, val, val);
        }


    }
}
