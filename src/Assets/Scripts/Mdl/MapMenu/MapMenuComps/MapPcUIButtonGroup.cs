/*
 * PC window controls. On other platforms the group hides itself. Close saves all cookies and
 * quits, and minimize passes the active window to the user32 ShowWindow call.
 */
using DG.Tweening;
using System.Runtime.InteropServices;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Mdl.MapMenu.MapMenuComps
{
    public class MapPcUIButtonGroup : MonoBehaviour
    {
        public Button closeBtn;
        public Button minimizeBtn;
        private void Awake()
        {
            // Returning here means the buttons are never wired, so the Windows-only imports are
            // never called off PC.
            if (global::App.Dm.AlcConfig.isPc == false)
            {
                this.gameObject.SetActive(false);
                return;
            }
            closeBtn.onClick.AddListener(ExitBtnAction);
            minimizeBtn.onClick.AddListener(MinimizeBtnAction);
        }
        void MinimizeBtnAction()
        {
            ShowWindow(GetActiveWindow(), 2);
        }
        /// <summary>
        /// These user32 imports resolve only on Windows.
        /// </summary>
        [DllImport("user32.dll")]
        static extern bool ShowWindow(System.IntPtr hwnd, int nCmdShow);

        [DllImport("user32.dll")]
        static extern System.IntPtr GetActiveWindow();
        void Start()
        {

        }
        void ExitBtnAction()
        {

            Debug.Log("application exit begin");
            // Cookies are saved before Quit so settings are written before the app exits.
            global::App.Dm.AlcCookies.ins.SaveAll();
            Application.Quit();
        }
    }
}
