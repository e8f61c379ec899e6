/*
 * Runs a browser-based purchase. It opens the purchase URL for the current session, shows a
 * loading view and polls a check URL until the returned media info reports a purchase or the user
 * cancels. One shared instance is kept in the static current. GetInstance arms it and activates
 * its GameObject, and OnEnable starts the flow. On success it stores the info in
 * CyvirioPaymentListener, shows a message, fires a RestartCommand with delay 3 and hides itself.
 * Cancel returns to the UzLicanseInitial panel.
 */
using Assets.Scripts.App.Commands;
using Assets.Scripts.Common.CommonComps.MiscComps;
using Assets.Scripts.Common.Utils;
using Assets.Scripts.Mdl.IAP;
using Assets.Scripts.Mdl.Media.Video.VideoUI;
using Assets.Scripts.Mdl.SettingsWindow;
using Assets.Scripts.Mdl.SettingsWindow.subPanels;
using System.Collections;
using System.Collections.Generic;
using App.EvneMex;
using App.Comp;
using App.Dm;
using AldeVex;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

namespace Assets.Scripts.Cyvirio.ZentezaApi {
    public class CyvirioPurchaseBridge:SmObservableTriggerBase {
        /// <summary>
        /// The initial value is None (-1). Polling continues only while the state is Waiting, and
        /// IsKilled reports true for every other state.
        /// </summary>
        public enum CyvirioPBState {
            None = -1
            , Waiting
            , Accepted
            , Rejected
            , NotConnected
            , Canceled
        }

        private CyvirioPBState _state = CyvirioPBState.None;
        public Button cancelButton;
        public Text statusText;
        
        /// <summary>
        /// This is the arm flag that GetInstance sets and OnEnable consumes, so only an explicit
        /// request starts the browser flow.
        /// </summary>
        private bool _waitForActivate = false;

        public static CyvirioPurchaseBridge current;
        public bool IsKilled() {
            return _state != CyvirioPBState.Waiting;
        }
        /// <summary>
        /// An existing instance is re-armed only after Rejected, NotConnected or Canceled. In
        /// Waiting or Accepted it is returned untouched, so a repeat call does not reopen the
        /// browser. If the object is already active, SetActive does not raise OnEnable, and the
        /// armed flag waits for the next activation.
        /// </summary>
        public static CyvirioPurchaseBridge GetInstance() {
            if(current) {

                if(current._state== CyvirioPBState.Rejected || 
                    current._state== CyvirioPBState.NotConnected 
                    ||  current._state== CyvirioPBState.Canceled) {
                    current._waitForActivate = true;
                    if(!current.gameObject.activeSelf) {
                        current.gameObject.SetActive(true); 
                    }
                }
                return current;
            }
            if (!current) {
                // The true argument includes inactive children in the search, since the bridge
                // sits hidden until needed.
                current = Facade.ins.GetMediator<AlcSettingsWindowMed>().GetView().
                    GetComponentInChildren<CyvirioPurchaseBridge>(true);
                current._waitForActivate = true;
                current.gameObject.SetActive(true);
            }
            return current;
        }

        private Coroutine _cor = null;
        public MimetoCircleLoading loadingView;

        protected override void RaiseOnStart() {
            cancelButton.onClick.AddListener(CancelProgress);
        }

        /// <summary>
        /// Only Waiting becomes Canceled, so an Accepted state is kept. The loading view is hidden
        /// and the user is returned to the initial license panel.
        /// </summary>
        void CancelProgress() {
            if(_state== CyvirioPBState.Waiting) {
                _state = CyvirioPBState.Canceled;
            }
            if(_cor!=null) {
                this.StopCoroutine (_cor);
            }          
            loadingView.HideView();
            this.gameObject.SetActive(false);
            AlcSettingsWindowMed.OpenSubPanel("UzLicanseInitial");
        }

        /// <summary>
        /// OnEnable runs on every activation. The flow starts only when armed and not already
        /// Waiting; the label refreshes in both cases.
        /// </summary>
        void OnEnable() {
            Debug.Log("onEnable " + _state);
            if(_waitForActivate) {
                if(_state!= CyvirioPBState.Waiting) { 
                _waitForActivate = false;
                _state = CyvirioPBState.Waiting;
                Debug.Log("browser aciliyor..........");
                this.OpenBrowser();
                // The coroutine handle is stored so that Cancel and the success path can stop it.
                _cor = StartCoroutine(BeginCheck());
                loadingView.ShowView();
                }
            }
            this.UpdateLabel();
        }

        void OpenBrowser() {
            Application.OpenURL(CyvirioProtocol.GetPurchaseUrl2( CyvirioPaymentListener.SessionId));
        }


        /// <summary>
        /// Each pass waits 4 s before the request, plus 5 s more when offline, which is roughly 9 s
        /// per offline pass. Network and HTTP errors are only logged, and parse exceptions are
        /// swallowed, so the loop simply retries. The loop ends once the state leaves Waiting.
        /// </summary>
        IEnumerator BeginCheck() {
            while (_state== CyvirioPBState.Waiting) {
          

                if (Application.internetReachability == NetworkReachability.NotReachable) {
                    // This message stays in statusText until UpdateLabel rewrites it.
                    statusText.text = LangDm.ins.Lcl ("msg_no_internet_connection");
                    yield return new WaitForSeconds (5);
                }
                yield return new WaitForSeconds(4);            
                string url = CyvirioProtocol.GetPurcheaseCheckUrl2();
                var www = UnityWebRequest.Get(url);
                yield return www.SendWebRequest();

                if (www.isNetworkError || www.isHttpError) {
                    Debug.Log(www.error);
                }
                else {
               
                    var json = www.downloadHandler.text;
                    Debug.Log("check post complete!" + Time.frameCount);
                    try {
                        AldeVex.CyvirioMediaInfo info =  CyvirioProtocol.ParseMediaInfo(json);
                        if(info.purchased) {
                            // Accepted is set first, so the loop condition ends polling even if
                            // the stop below is skipped.
                            _state = CyvirioPBState.Accepted;
                            CyvirioPaymentListener.instance.SetMedInfo(info);
                            Debug.Log("ödeme alındı ... ") ;
                            MessageBoxMed.ShowInfo(LangDm.ins.Lcl("payment_completed_msg"), 3);
                            Facade.ins.Fire<RestartCommand>(new RestartCommand() { delay = 3 });                         
                            UpdateLabel();                
                            // Hiding the loading view and deactivating the bridge happen only when
                            // a stored coroutine handle exists.
                            if (_cor != null) {
                                StopCoroutine(_cor);
                                loadingView.HideView();
                                this.gameObject.SetActive(false);
                            }
                        }
                        else {
                            Debug.Log(info.ToString());
                        }
                    }
                    catch (System.Exception ) {

                    }
                }
                Debug.Log("waiting :" + Time.frameCount);
            }
        }
       
        /// <summary>
        /// Each state maps to a localized text. None has no case and leaves the label empty, as
        /// Canceled does.
        /// </summary>
        private void UpdateLabel() {
            string text = "";
            Debug.Log("update label call  :" + _state);
            switch (_state) {
                case CyvirioPBState.Waiting:
                    text = LangDm.ins.Lcl("payment_state_waiting","Ödeme Bekleniyor.");
                    break;
                case CyvirioPBState.Accepted:
                    text = LangDm.ins.Lcl("payment_completed_msg");
                    break;
                case CyvirioPBState.Rejected:
                case CyvirioPBState.NotConnected:
                    text = LangDm.ins.Lcl("an_error_occurred");
                    break;
                case CyvirioPBState.Canceled:
                    text = "";
                    break;
            }
            statusText.text = text;
        }

        protected override void RaiseOnAwake() {
          
        }

        protected override void RaiseOnCompletedOnDestroy() {
           
        }
    }
}
