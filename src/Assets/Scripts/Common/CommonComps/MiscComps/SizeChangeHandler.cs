/*
 * Polls the screen every CheckDelay seconds from a coroutine and calls the registered static
 * callbacks when the pixel size or orientation changes. The callback lists and cached values are
 * static, so registration works before any handler exists and callers need no component reference.
 * Only the first instance to reach Awake owns the state and runs the loop. Its OnDestroy stops the
 * loop and drops every registration.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;

namespace Assets.Scripts.Common.CommonComps.MiscComps
{
    ///  IApp classi dığında tüm resolution ve oriantaion değişimlerini takip eden class

    public class SizeChangeHandler : MonoBehaviour
    {
        /// <summary>
        /// Ekran boyutu veya oriantion değişimini kaçar saniyede kontrol etmeli
        /// </summary>
        public static float CheckDelay = .3f;


        /// <summary>
        /// /  SizeChangeHandler çaırıldıktan sonra bunu true yap
        /// </summary>
        private static bool isAlive = false;

        /// <summary>
        /// True only on the instance whose Awake claimed the static state; other instances leave
        /// that state untouched when destroyed.
        /// </summary>
        private bool ownsState = false;

// ekran boyutundaki değişiklik
        private static List<Action<Vector2>> OnResolutionChange;

        private static List<Action<ScreenOrientation>> OnOrientationChange;

        /// <summary>
        /// Şuanki ekran boyutu
        /// </summary>
        private static Vector2 resolution;

        /// <summary>
        /// Şuanki oriantion
        /// </summary>
        public static ScreenOrientation orientation;

        private void Awake()
        {
            // A second instance logs and returns without starting a coroutine or setting
            // ownsState.
            if (isAlive)
            {
                Debug.LogError("Another instance has ben running");
                return;
            }

            isAlive = true;
            ownsState = true;
            // The ?? operator keeps callbacks registered before Awake instead of replacing their
            // lists.
            OnResolutionChange = OnResolutionChange ?? new List<Action<Vector2>>();
            OnOrientationChange = OnOrientationChange ?? new List<Action<ScreenOrientation>>();
            StartCoroutine(CheckForChange());
        }

        private void Start()
        {
        }

        /// <summary>
        /// değişimleri kontrol etmek için coroutine
        /// </summary>
        /// <returns></returns>
        System.Collections.IEnumerator CheckForChange()
        {
            // Seeds the cache with the current values so the first pass raises no event.
            resolution = new Vector2(Screen.width, Screen.height);
            orientation = Screen.orientation;

            while (isAlive)
            {
                // check pixe sizes
                if (resolution.x != Screen.width || resolution.y != Screen.height)
                {
                    resolution = new Vector2(Screen.width, Screen.height);
                    TriggerResolitionEvent(resolution);
                }

                // check screen orientation
                var scrOrientation = Screen.orientation;
                // While Screen.orientation reports AutoRotation, the cached orientation is left
                // unchanged and no orientation event fires.
                if (scrOrientation != ScreenOrientation.AutoRotation)
                {
                    if (orientation != Screen.orientation)
                    {
                        orientation = Screen.orientation;
                        TriggerOrientationEvent(orientation);
                    }
                }

                // CheckDelay is read on every pass, so changing it affects the next wait.
                yield return new WaitForSeconds(CheckDelay);
            }
        }

        /// <summary>
        /// Ekran yönü değiştirirse bu eventı raise et
        /// </summary>
        public void TriggerOrientationEvent(ScreenOrientation _orientation)
        {
            if (OnOrientationChange != null)
                foreach (var a in OnOrientationChange)
                {
                    // A callback must not register or unregister during dispatch, because changing
                    // a List while foreach enumerates it throws InvalidOperationException.
                    a.Invoke(_orientation);
                }
        }

        /// <summary>
        /// Ekran boyutu değiştirirse bu eventı raise et
        /// </summary>
        public void TriggerResolitionEvent(Vector2 _res)
        {
            foreach (var a in OnResolutionChange)
            {
                a.Invoke(_res);
            }
        }

        /// <summary>
        /// oyunda bir değişim olmadan önce suanki oriantionı kontrol eder
        /// </summary>
        /// <returns></returns>
        public static bool IsPotrait()
        {
            // Reads the cached value, so it can lag a real rotation by up to CheckDelay seconds.
            return orientation == ScreenOrientation.Portrait || orientation == ScreenOrientation.PortraitUpsideDown;
        }


        /// <summary>
        /// Inspector context menu entry that fires portrait callbacks without changing the cached
        /// orientation or the screen.
        /// </summary>
        [ContextMenu("trigger potrait")]
        public void TriggerToPotrait()
        {
            Debug.Log("portraisdf asdf trigeerteg : " + (OnOrientationChange != null));
            TriggerOrientationEvent(ScreenOrientation.Portrait);
           
        }

        [ContextMenu("trigger landspace")]
        public void TriggerToLandspace()
        {
            TriggerOrientationEvent(ScreenOrientation.Landscape);
        }


// orientaionevent evente sor
        public static void RegisterOrientationEvent(Action<ScreenOrientation> act)
        {
            if (OnOrientationChange == null)
                OnOrientationChange = new List<Action<ScreenOrientation>>();

            OnOrientationChange.Add(act);
        }

// resbolu event evente sor
        public static void RegisterResolutionEvent(Action<Vector2> act)
        {
            if (OnResolutionChange == null)
                OnResolutionChange = new List<Action<Vector2>>();

            OnResolutionChange.Add(act);
        }

        public static void UnregisterOrientationEvent(Action<ScreenOrientation> act)
        {
            OnOrientationChange?.Remove(act);
        }

        public static void UnregisterResolutionEvent(Action<Vector2> act)
        {
            OnResolutionChange?.Remove(act);
        }


        private void OnDestroy()
        {
            if (!ownsState)
                return;

            // Ends the polling loop's while condition and lets a later instance claim the state in
            // Awake.
            isAlive = false;

            // üyelikleri temizle
            OnOrientationChange = null;
            // Nulling the lists drops all registrations; a later Register call creates a new empty
            // list.
            OnResolutionChange = null;
        }
    }
}
