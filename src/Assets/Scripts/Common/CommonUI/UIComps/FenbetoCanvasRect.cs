using Assets.Scripts.App.Comp.SceneComp;
using Assets.Scripts.Common.Events.CommonUnityEvents;
using System;
using System.Collections.Generic;
using System.Linq;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
namespace Assets.Scripts.Common.CommonUI.UIComps
{
    /// <summary>
    /// Scale here is the inverse of the canvas scale: canvas units per screen pixel. It is also
    /// published per key in the static scaleMap and through onScaleUpdate.
    /// </summary>
    [RequireComponent(typeof(Canvas))]
    [RequireComponent(typeof(CanvasScaler))]
    public class FenbetoCanvasRect : MonoBehaviour, IViewNode
    {
        [HideInInspector]
        public int screenWidth;

        [HideInInspector]
        public int screenHeight;

        public FloatEvent onScaleUpdate; // scale value ile işlem yapmak isteyen componentler için


        public string key; // erişim için - eğer empty bırakılırsa gameobject.name geçilir bunun için bu componenti bir gameobject'e ekle
        public Canvas canvas; // auto set
        public CanvasScaler canvasScaler; // auto set

        public static Dictionary<string, float> scaleMap; // scaleMapping
        public float xScale { get; private set; }
        public float xScreenWidth { get; private set; }
        public float xScreenHeight { get; private set; }

        public static FenbetoCanvasRect current;
        void Awake()
        {
            {
                screenWidth = Screen.width;
                screenHeight = Screen.height;
                onScaleUpdate = new FloatEvent();
                // Points to whichever instance ran Awake last.
                current = this; //  boot'ta en son yüklenen olarak ayarlanır ama burada normalde bir değere ihtiyaç olmuyor

                if (canvas == null)
                    canvas = GetComponent<Canvas>();

                if (canvasScaler == null)
                    canvasScaler = GetComponent<CanvasScaler>();
            }

            UpdateScaleVal();
        }

        void Start()
        {
            // Every 30 frames, compare the cached screen size with Screen and recompute only when
            // it differs. AddTo ends the subscription when this component is destroyed.
            Observable.IntervalFrame(30)
            .Subscribe(x =>
            {
                if (screenWidth != Screen.width || screenHeight != Screen.height)
                {
                    UpdateScaleVal();
                }
            }, () => { UnityEngine.Debug.Log("complete edildi "); }).AddTo(this);
        }

        private void OnRectTransformDimensionsChange()
        {
            UpdateScaleVal();
        }

        /// <summary>
        /// scale hesaplaması için gerekli parametreleri compute eder.
        /// </summary>
        public void UpdateScaleVal()
        {
            // While disabled, scaleMap and xScale keep their last values.
            if (enabled)
            {

                if (canvasScaler == null)
                    return;

                if (scaleMap == null)
                {
                    scaleMap = new Dictionary<string, float>();
                }

                screenWidth = Screen.width;
                screenHeight = Screen.height;
                xScale = GetScalerScale();// " scalefac" dan degisim sonrasi gelen yeni -burayi gectikten sonra diger butun scaller falan ona gore ayrilcak

                // Screen size in canvas units, e.g. 960 px * 2 = 1920.
                xScreenWidth = screenWidth * xScale;
                xScreenHeight = screenHeight * xScale;


                var s = canvas.scaleFactor;
                var xs = canvasScaler.scaleFactor;
                if (key == null || key == string.Empty)
                {
                    key = gameObject.name;
                }

                // An empty key falls back to gameObject.name, so two canvases with the same name
                // and no key share one entry and the later update wins.
                scaleMap[key] = xScale;
                onScaleUpdate.Invoke(xScale);

            }

        }
        /// <summary>
        /// canvas scaler'a göre scale belirlemek yerine, scaler'dan gelen reference resolution a göre scaler u edit eder ve yeni değeri verir.
        /// dolaylı yönden refrence sizeı kontrol eder
        /// </summary>
        /// <returns></returns>
        public float GetScalerScale()
        {
            // Blends width and height ratios by match, then inverts. Example: reference 1920x1080,
            // match 0, screen 960 wide: 960/1920 = 0.5, so the result is 2.
            var s = ((Screen.width / canvasScaler.referenceResolution.x) * (1 - canvasScaler.matchWidthOrHeight))
                                            + ((Screen.height / canvasScaler.referenceResolution.y) * canvasScaler.matchWidthOrHeight);
            s = 1 / s;
            return s;
        }
        /// <summary>
        /// expensive static method call from component cgRect
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public static float GetScale(string key)
        {
            // Stays 1 while scaleMap is null or the key is missing. With a map present, a null
            // key throws.
            var s = 1f;

            if (scaleMap != null && !scaleMap.TryGetValue(key, out s))
                s = 1f;

            return s;
        }

        // * Destroy with remove listener
        void OnDestroy()
        {
            onScaleUpdate.RemoveAllListeners();
            onScaleUpdate = null;
            
            // Same key fallback as UpdateScaleVal, so the entry this instance wrote is the one
            // removed.
            scaleMap?.Remove(string.IsNullOrEmpty(key) ? name : key);
            current = null;
        }


    }
}
