/*
 * Progress view made of a Slider and a text label. StartProgress and EndProgress show and hide it
 * by switching its GameObject on and off. Progress sets the slider's absolute value, and
 * ProgressDelta adds to the current value. Unity's Slider clamps values to its own min and max.
 * ViewReady always answers true, so callers never wait on this view.
 */
using Assets.Scripts.App.Comp.SceneComp;
using Assets.Scripts.Common.FenbetoMvc.Core;
using UnityEngine;
using UnityEngine.UI;
namespace Assets.Scripts.App.Comp.ProgresBar
{


    public class AlcProgressBar : MonoBehaviour, IMedView, IViewNode
    {

        public Slider sliderBar;
        public Text textField;
        // Use this for initialization
        void Awake()
        {

        }
        void Start()
        {

        }
        void OnDestroy()
        {

        }



        // Update is called once per frame
        void Update()
        {

        }

        public void StartProgress()
        {
            gameObject.SetActive(true);
        }

        public void EndProgress()
        {
            gameObject.SetActive(false);
        }

        /// <summary>
        /// Progress sets an absolute value, while ProgressDelta adds to whatever the slider already
        /// holds.
        /// </summary>
        public void Progress(float val)
        {
            sliderBar.value = val;
        }

        public void ProgressDelta(float val)
        {
            sliderBar.value += val;
        }

        public void SetText(string msg)
        {
            textField.text = msg;
        }

        public bool ViewReady()
        {
            return true;
        }

        public void DestroyView()
        {
        }


    }
}
