/*
 * Tracks whether the app has been paid for and which payment method was used, persisting both in
 * PlayerPrefs and checking them through one listener per payment method. PaymentDm.Initialize
 * chooses the methods for the current target and platform and creates a listener for each method's
 * group. It then restores the stored receipt flag, initialises every listener, and asks the
 * listener of the recorded method to verify the payment. Listeners report results back through
 * PaymentDm.instance (OnPaymentSuccess, OnPaymentValidationSuccess, OnPaymentValidationFail,
 * OnPaymentFail), and those calls rewrite the flag and the stored method. CyvirioPaymentListener
 * ties a purchase to a session kept in encrypted prefs, while SerialKeyPaymentListener checks a
 * licence key against a server and updates the saved user licence model. Initialize must run
 * before any listener or static lookup is used, because every callback and the listeners' cached
 * instance properties go through PaymentDm.instance.
 */
using App.EvneMex;
using App.EvneMex.Helpers;
using App.Core;
using UserLisanceHelper = Assets.Scripts.Mdl.SettingsWindow.subPanels.lisansePanel.lisanceModel.UserLisanceModelHelper;
using Dm = Assets.Scripts.App.Dm;
using DirDm = Assets.Scripts.App.Dm.DirDm;
using Comp = App.Comp;
using versionDm = Assets.Scripts.App.EvneMex.Helpers.versionDm;


using UnityEngine;
using System;
using AldeVex;
using Common.Extensions;
using Assets.Scripts.Common.Utils;
using System.Collections.Generic;
using System.Linq;
using App.Dm;
using Assets.Scripts.App.Commands;
using Assets.Scripts.Mdl.SettingsWindow.subPanels.lisansePanel;
using Assets.Scripts.Mdl.SettingsWindow.subPanels.lisansePanel.lisanceModel;

namespace Assets.Scripts.Mdl.IAP
{
 

    /// <summary>
    /// Single coordinator whose static instance is assigned in Initialize and cleared in Destroy;
    /// every listener callback depends on that instance being set.
    /// </summary>
    public class PaymentDm : ISingletion
    {
        public static PaymentDm instance { get; private set; }

        /// <summary>
        /// In-memory copy of the receipt flag, kept equal to the stored 1/0 value by SetPurchased
        /// and loaded from prefs in Initialize.
        /// </summary>
        private static bool _hasReceip = false;
        public List<PaymentMethod> supportedPayments { get; private set; }
        /// <summary>
        /// Holds one entry per supported method, in the same order; an entry is null when the
        /// method's group matched no listener type.
        /// </summary>
        public List<PaymentBaseListener> paymentListeners;
        /// <summary>
        /// Only assigned in Initialize, and only when a receipt already exists.
        /// </summary>
        PaymentBaseListener paidListener;
        /// <summary>
        /// True only when running as an Android or iPhone player, whatever the target.
        /// </summary>
        public static bool IAPSupported { get; private set; } = false;

        public static bool hasReceip {
            get {
                return _hasReceip;
            }
        }
        public static bool blockCyvirioPay = false;
        /// <summary>
        /// Writes the flag to memory and to PlayerPrefs together so it survives a restart; calling
        /// with no argument marks the app as paid, and false stores 0.
        /// </summary>
        static void SetPurchased(bool state = true)
        {
            _hasReceip = state;
            int val = state ? 1 : 0;
            PlayerPrefs.SetInt(Keys.HAS_RECEIPT, val);
        }

        /// <summary>
        /// Builds the list from the target flag, the PC flag and the runtime platform, and that
        /// order becomes the listener order. A non-PC UzTargetted Android build gets
        /// [CyvirioPayMobile, GooglePaymentUz]. A PC build that is not UzTargetted, run in the
        /// editor, gets [GsPayPc, TrSerialKey, GooglePaymentTr]. Each group appears at most once in
        /// any list this builds.
        /// </summary>
        List<PaymentMethod> GetSupportedPaymentMethods()
        {
            var list = new List<PaymentMethod>();
            if(RallarexPreInitializer.UzTargetted)
            {
                if(RallarexConfig.isPc)
                {
                    list.Add(PaymentMethod.CyvirioPayPc);
                    list.Add(PaymentMethod.UzSerialKey); 
                }
                else
                {
                    list.Add(PaymentMethod.CyvirioPayMobile);
                }


                if (Application.platform == RuntimePlatform.Android)
                {
                    list.Add(PaymentMethod.GooglePaymentUz); 
                }
                else if (Application.platform == RuntimePlatform.IPhonePlayer)
                {
                    list.Add(PaymentMethod.IosPaymentUz); 
                }
            }
            else
            {
                if (RallarexConfig.isPc)
                {
                    list.Add(PaymentMethod.GsPayPc);
                    list.Add(PaymentMethod.TrSerialKey);
                }
                else
                {
                    list.Add(PaymentMethod.GsPayMobile);
                }

                // Only this branch counts the editor as Android; in the UzTargetted branch the
                // editor adds no store method.
                if (Application.platform == RuntimePlatform.Android||Application.isEditor)
                {
                    list.Add(PaymentMethod.GooglePaymentTr);
                }
                else if (Application.platform == RuntimePlatform.IPhonePlayer)
                {
                    list.Add(PaymentMethod.IosPaymentTr); 
                }
            }


            return list;
        }
        /// <summary>
        /// Order matters: the flag is restored before listeners initialise because
        /// CyvirioPaymentListener.InitListener reads hasReceip, and verification runs only after
        /// every listener has been initialised.
        /// </summary>
        public void Initialize()
        {
            instance = this;
            if(Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
            {
                IAPSupported = true;
            }
            else
            {
                IAPSupported = false;
            }
            paymentListeners = new List<PaymentBaseListener>();
            supportedPayments = GetSupportedPaymentMethods();


           
            Debug.Log(supportedPayments.Print());

            // A missing key defaults to 0, so a fresh install starts unpaid.
            _hasReceip = PlayerPrefs.GetInt(Keys.HAS_RECEIPT, 0) == 1;


            foreach (var item in this.supportedPayments)
            {
                var group = item.GetGroup();
                PaymentBaseListener paymentListener = null;

                switch (group)
                {
                    case PaymentMethodGroup.SerialKey:
                        paymentListener = new SerialKeyPaymentListener(item);
                        break;
                    case PaymentMethodGroup.MobileStore:
                        paymentListener = new StorePaymentListener(item);
                        break;
                    case PaymentMethodGroup.CyvirioPay:
                        paymentListener = new CyvirioPaymentListener(item);
                        break;
                    case PaymentMethodGroup.GsPay:
                        paymentListener = new GsPaymentListener(item);
                        break;
                    default:
                        break;
                }

                // A missing listener is only logged; the null is still added so the list stays
                // aligned with supportedPayments.
                if (paymentListener == null)
                {
                    Debug.LogError(group + " group adında listener bulunamadı.");
                }
                else
                {
                    Debug.Log(paymentListener.method.ToString() + "  _________xxxxx ");
                }
                this.paymentListeners.Add(paymentListener);

            }


         
            // On mobile, a receipt with no recorded method gets GooglePaymentTr written, so
            // GetPaidMethod can return a method; the same value is written on Android and on
            // iPhone.
            if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
            {
                if (  GetPaidMethod() == PaymentMethod.None)
                {
                    if(hasReceip)
                    {
                        SetPaymentMethodReg(PaymentMethod.GooglePaymentTr);
                    }
                }
                
            }


            foreach (var item in this.paymentListeners)
            {
                item.InitListener();
            }
            Debug.Log("xxxxxx000");

            // paidListener is null when no method is recorded or no listener has that method, and
            // in that case verification is skipped.
            if (hasReceip)
            {
                Debug.Log("xxxxxx001");
                paidListener = GetPaidListener();
                if(paidListener!=null)
                {
                    Debug.Log("xxxxxx002");
                    paidListener.VerifyPayment();
                }
            }
        }

        /// <summary>
        /// Stores -1 for no method, the value GetPaidMethod treats as unset; any other value is the
        /// enum's integer.
        /// </summary>
        void SetPaymentMethodReg(PaymentMethod? method)
        {
            if(method == null)
            {
                PlayerPrefs.SetInt(Keys.PAY_METHOD, -1);
            }
            else
            {
                PlayerPrefs.SetInt(Keys.PAY_METHOD, (int)method);
            }
        }


        /// <summary>
        /// Ödeme yapılmamışsa şöyle ya da böyle null döner
        /// </summary>
        public PaymentBaseListener GetPaidListener()
        {
            PaymentBaseListener pl = null;
            var pm = this.GetPaidMethod();
            Debug.Log("xxxxxxxx method "+pm);
            if(pm== PaymentMethod.None)
            {
                Debug.LogError("paid method none ..............");
            }
            else
            {
                // Each method appears at most once in the supported list, so this finds one
                // listener or none.
                pl =   paymentListeners.SingleOrDefault(x=>x.method == pm );

            }

            return pl;
        }
        /// <summary>
        /// Returns None without reading the stored method when there is no receipt. Otherwise the
        /// stored integer is cast back, so a stored (int)GsPayPc returns GsPayPc, and -1 returns
        /// None with an error log.
        /// </summary>
        public PaymentMethod GetPaidMethod()
        {
            if(!hasReceip)
            {
                return PaymentMethod.None;
            }
            int isPaid = PlayerPrefs.GetInt(Keys.PAY_METHOD, -1);
            if (isPaid == -1)
            {
                Debug.LogError("pay method was not set");
                return PaymentMethod.None;
            }
            else
            {
                return (PaymentMethod)isPaid;
            }
            
        }



        /// <summary>
        /// Matches on the listener's runtime type. Any list GetSupportedPaymentMethods builds holds
        /// at most one method per group, so at most one listener of each type exists.
        /// </summary>
        public T GetListenerOfType<T>() where T : PaymentBaseListener
        {
            var pl = paymentListeners.SingleOrDefault(x => x is T);
            if (pl == null)
            {
                Debug.Log(typeof(T) + " listener yok .");
                return null;
            }
            else
            {
                return (T)pl;
            }
        }
        public void OnBuyProgressBegin(PaymentBaseListener target)
        {
        }

        /// <summary>
        /// Marks the app as paid and records the listener's method. A restart is fired with a delay
        /// of 3 only when there was no receipt before, so a repeat success on an already-paid app
        /// does not restart it.
        /// </summary>
        public void OnPaymentSuccess(PaymentBaseListener target)
        {
            var oldReceipt = hasReceip;
            SetPurchased();
            this.SetPaymentMethod(target);

            if(!oldReceipt)
            {
                Facade.ins.Fire(new RestartCommand() { delay = 3 });
            }
           
        }

        /// <summary>
        /// Unlike OnPaymentSuccess, this never fires a restart; it sets the flag if it was clear
        /// and always rewrites the recorded method.
        /// </summary>
        public void OnPaymentValidationSuccess(PaymentBaseListener target)
        {
            if (!_hasReceip)
            {
                SetPurchased();
            }
            SetPaymentMethod(target);
        }

        /// <summary>
        /// The flag is cleared and a message is shown for 10 seconds only if a receipt was present;
        /// the default localised text is used when msg is null. The recorded method is cleared in
        /// every case.
        /// </summary>
        public void OnPaymentValidationFail(PaymentBaseListener target ,string msg = null)
        {
            if (hasReceip)
            {
                SetPurchased(false);
              if(msg == null)  msg = LangDm.ins.Lcl("payment_validate_fail", "Ödeme doğrulaması alınamadı.");

                Toast.ShowInfo(msg, 10f);
            }
            SetPaymentMethod(null);

        }


        /// <summary>
        /// Clears both the method and the flag without showing any message.
        /// </summary>
        public void OnPaymentFail(PaymentBaseListener target)
        {
            SetPaymentMethod(null);
            SetPurchased(false);
        }

        void SetPaymentMethod(PaymentBaseListener target)
        {
            if (target != null)
            {
                SetPaymentMethodReg(target.method);

            }
            else
            {
                SetPaymentMethodReg(null);
            }

        }

        /// <summary>
        /// Removes both stored keys, so later reads fall back to 0 (unpaid) and -1 (no method); the
        /// in-memory _hasReceip keeps its value until the next Initialize.
        /// </summary>
        public void DeleteRegs()
        {
            PlayerPrefs.DeleteKey(Keys.HAS_RECEIPT);
            PlayerPrefs.DeleteKey(Keys.PAY_METHOD);
        }

        /// <summary>
        /// PlayerPrefs key names; renaming one makes previously stored state unreadable.
        /// </summary>
        class Keys
        {
            public const string HAS_RECEIPT = "hsrpt";
            public const string PAY_METHOD = "alcpymthd";
        }

        /// <summary>
        /// Each listener's Destroy runs first, which also clears the listeners' cached static
        /// instances; PaymentDm.instance is null afterwards, so listener callbacks can no longer
        /// reach this object.
        /// </summary>
        public void Destroy()
        {
            if(paymentListeners!=null)
            {
                foreach (var pm in paymentListeners)
                {
                    pm.Destroy();
                }
                paymentListeners.Clear();
            }

            instance = null;
            supportedPayments = null;
            paymentListeners = null;
            paidListener = null;
        }
    }

    public static class PaymentMethodsExt
    {
        public static bool IsMobileStorePayment(this PaymentMethod method)
        {
            return method == PaymentMethod.GooglePaymentTr || method == PaymentMethod.GooglePaymentUz || method == PaymentMethod.IosPaymentTr || method == PaymentMethod.IosPaymentUz;
        }

        public static bool IsAndroidStorePayment(this PaymentMethod method)
        {

            return method == PaymentMethod.GooglePaymentTr || method == PaymentMethod.GooglePaymentUz;
        }

        public static bool IsIosStorePayment(this PaymentMethod method)
        {
            return method == PaymentMethod.IosPaymentTr || method == PaymentMethod.IosPaymentUz;
        }

        public static bool IsSerialKeyPayment(this PaymentMethod method)
        {
            return method == PaymentMethod.TrSerialKey || method == PaymentMethod.UzSerialKey;
        }
        public static bool IsCyvirioPayPayment(this PaymentMethod method)
        {
            return method == PaymentMethod.CyvirioPayPc || method == PaymentMethod.CyvirioPayMobile;
        }
        public static bool IsGsPayPayment(this PaymentMethod method)
        {
            return method == PaymentMethod.GsPayPc || method == PaymentMethod.GsPayMobile;
        }
        /// <summary>
        /// Checks the groups in a fixed order. None and any unmatched value both map to
        /// PaymentMethodGroup.None, and only the unmatched case logs an error. Initialize's switch
        /// has no case for None, so such a method ends up with a null listener.
        /// </summary>
        public static PaymentMethodGroup GetGroup(this PaymentMethod method)
        {
            if(method.IsMobileStorePayment())
            {
                return PaymentMethodGroup.MobileStore;
            }

            if (method.IsSerialKeyPayment())
            {
                return PaymentMethodGroup.SerialKey;
            }
            if (method.IsCyvirioPayPayment())
            {
                return PaymentMethodGroup.CyvirioPay;
            }

            if (method.IsGsPayPayment())
            {
                return PaymentMethodGroup.GsPay;
            }

            if (method == PaymentMethod.None)
            {
                return PaymentMethodGroup.None;
            }

            Debug.LogError(method.ToString() + " can't find method group");
            return PaymentMethodGroup.None;
        }
        }

    /// <summary>
    /// Takes no action on init or verify and reports null for both the status text and the user
    /// info, overriding the base status text.
    /// </summary>
    public class GsPaymentListener : PaymentBaseListener
    {
        public GsPaymentListener(PaymentMethod method) : base(method)
        {
        }

        public override void InitListener()
        {
            
        }

        public override void VerifyPayment()
        {
          
        }

        public override string GetStatusText()
        {
            return null;
        }

        public override string GetUserInfo()
        {
            return null;
        }
    }
    public class CyvirioPaymentListener : PaymentBaseListener
    {
        /// <summary>
        /// Set true on every synchronous return from InitListener; on the asynchronous path it
        /// becomes true only when InitByLocInfo runs.
        /// </summary>
        bool _isReady = false;

        /// <summary>
        /// isSupported is true only for UzTargetted builds; isCyvirioPurchaseSupported is decided
        /// by connectivity and the location check in InitListener and InitByLocInfo.
        /// </summary>
        public bool isSupported = false;
        public bool isCyvirioPurchaseSupported = false;

        public class KEYS
        {
            public const string KEY_MED_INF = "hll_hs_md_inf";
            public const string KEY_MED_INF_OBJ = "hll_hs_md";
            public const string KEY_SES_INF = "hll_ses_in";

            public const int ID_FOR_PC = 362;
            public const int ID_FOR_MOBILE = 363;
        }


        /// <summary>
        /// Cache filled lazily by the static instance property and cleared in Destroy.
        /// </summary>
        static CyvirioPaymentListener _instance;
        public CyvirioPaymentListener(PaymentMethod method):base(method)
        {

        }

        /// <summary>
        /// Exits early in a fixed order: not UzTargetted, then offline, then already paid, then
        /// stored media info that still matches. Only when all of these fail does it start the
        /// asynchronous location check and product request. On the already-paid path
        /// isCyvirioPurchaseSupported keeps its default of false.
        /// </summary>
        public override void InitListener()
        {
            if(!RallarexPreInitializer.UzTargetted)
            {
                isSupported = false;
                _isReady = true;
                return;
            }

            isSupported = true;

            if(Application.internetReachability == NetworkReachability.NotReachable)
            {
                isCyvirioPurchaseSupported = false;
                _isReady = true;
                return;
            }
            if(PaymentDm.hasReceip)
            {
                _isReady = true;
                return; 
            }

            if (hasMedInf)
            {
                _isReady = true;
            }
            else
            {
                Debug.Log("check,ing ..........................-------------");
                CyvirioProtocol.AsyWhereAmI(new Action<bool>((isUzbekIp) =>
                {
                    InitByLocInfo(isUzbekIp);

                }));

                CyvirioProtocol.AsyGetProductInfo(null); 
            }
        }

        /// <summary>
        /// Runs only when the stored verification string still matches. A response that is non-null
        /// but not purchased revokes the payment through OnPaymentValidationFail; a null response
        /// or a purchased one leaves the state unchanged.
        /// </summary>
        public override void VerifyPayment()
        {
            if (hasMedInf)
            {
                CyvirioProtocol.AsyGetMediaInfo(cyvirioSessionInfo.sessionId, (mi) =>
                {
                    if (mi != null)
                    {
                        if (!mi.purchased)
                        {
                            PaymentDm.instance.OnPaymentValidationFail(this);
                        }
                    }
                });
            }

        }
        /// <summary>
        /// Assigning null to the session property saves through the encrypted store first, and the
        /// key deletions that follow then remove that entry along with the media keys and
        /// PaymentDm's stored flag and method.
        /// </summary>
        public void LogOutAction()
        {
            cyvirioSessionInfo = null;

            PlayerPrefs.DeleteKey(CyvirioPaymentListener.KEYS.KEY_MED_INF);
            PlayerPrefs.DeleteKey(CyvirioPaymentListener.KEYS.KEY_MED_INF_OBJ);
            PlayerPrefs.DeleteKey(CyvirioPaymentListener.KEYS.KEY_SES_INF);

            PaymentDm.instance.DeleteRegs();
        }

        /// <summary>
        /// Forwards to OnPaymentSuccess, which restarts the app if it was not paid before.
        /// </summary>
        public void OnPurcheased(CyvirioMediaInfo mi)
        {
            PaymentDm.instance.OnPaymentSuccess(this);
        }




        public override string GetStatusText()
        {
            return base.GetStatusText();
        }

        /// <summary>
        /// Returns null when no session is stored. The username selects the phone template if it is
        /// a valid phone number, otherwise the mail template if it is a valid email; any other
        /// username appends an empty line.
        /// </summary>
        public override string GetUserInfo()
        {
            RallarexRichText rt = new RallarexRichText();


            var session = cyvirioSessionInfo;
            if (session == null)
            {
                return null;
            }

            var user = session.username;

            string userLine = "";
            if(CyvirioProtocol.IsValidPhoneNumber(user))
            {
                userLine = LangDm.ins.Lcl("active_user_phone","_PHONE_",user) ;
            }
            else if(UserLisanceModelValidator.IsValidEmail(user))
            {
                userLine = LangDm.ins.Lcl("active_user_mail","_MAIL_",user);
            }
           
            rt.AppendText(userLine);

            return rt.ToString();
        }
        /// <summary>
        /// The result always equals isUzbekIp, which is forced to true in the editor, and the
        /// listener is marked ready afterwards.
        /// </summary>
        void InitByLocInfo(bool isUzbekIp)
        {
            Debug.Log(" is Uzbek ip  :" + isUzbekIp + "   ");
            if (Application.isEditor)
            {
                isUzbekIp = true;
            }

            this.isCyvirioPurchaseSupported = true;

            if (isUzbekIp)
            {
                this.isCyvirioPurchaseSupported = true;
            }
            else
            {
                this.isCyvirioPurchaseSupported = false;
            }

            _isReady = true;
        }

        /// <summary>
        /// Null when no session is stored.
        /// </summary>
        public static string SessionId
        {
            get
            {
                return cyvirioSessionInfo?.sessionId;
            }
        }

        /// <summary>
        /// Looks up the listener through PaymentDm.instance on first use and caches it; if none
        /// exists, it returns null and looks again on the next access.
        /// </summary>
        public static CyvirioPaymentListener instance
        {
            get
            {
                if(_instance == null)
                {
                    _instance = PaymentDm.instance.GetListenerOfType<CyvirioPaymentListener>();
                }
                return _instance;
            }
        }




        /// <summary>
        /// Recomputes the verification string on each read and compares it with the saved one. A
        /// change to the session id's first four characters, to pssPF or to the device identifier
        /// makes it false, and so does having no session, since the computed value is then null.
        /// </summary>
        public bool hasMedInf
        {
            get
            {
                if(!RallarexPreInitializer.UzTargetted)
                {
                    return false;
                }
                var sav = PlayerPrefs.GetString(KEYS.KEY_MED_INF, null);
                var crr = GetMedInfVerfiy();
                var sonuc = sav == crr && crr != null;
                Debug.Log("has meymedinf :" + sonuc);
               
                return sonuc;
            }
        }

        /// <summary>
        /// The verification string comes from the currently stored session, so the session must be
        /// saved before this is called. A purchased result stores the object and the string, marks
        /// the licence model confirmed and saves it, then reports success; anything else clears the
        /// stored media info.
        /// </summary>
        public void SetMedInfo(CyvirioMediaInfo mi)
        {
            if (mi != null && mi.purchased)
            {
                string verfiy = GetMedInfVerfiy();

                cyvirioMediaInfo = mi;
                PlayerPrefs.SetString(KEYS.KEY_MED_INF, verfiy);



                UserLisanceHelper.GetModel().licanseState = UserLisanceState.confirmed;
                UserLisanceHelper.SaveModel();

                OnPurcheased(mi);
            }
            else
            {
                PlayerPrefs.SetString(KEYS.KEY_MED_INF, null);
                cyvirioMediaInfo = null ;
            }
        }




        /// <summary>
        /// Reads and writes through the encrypted store on every access rather than holding a
        /// field.
        /// </summary>
        public static CyvirioMediaInfo cyvirioMediaInfo
        {
            get
            {
                return Dm.Cookies.AlcPlayerPrefs.GetEncObject<CyvirioMediaInfo>(KEYS.KEY_MED_INF_OBJ);
              
            }
            set
            {
         
                Dm.Cookies.AlcPlayerPrefs.SaveEncObject(KEYS.KEY_MED_INF_OBJ, value);

            }
        }



        public static CyvirioSessionInfo cyvirioSessionInfo
        {
            get
            {
                return Dm.Cookies.AlcPlayerPrefs.GetEncObject<CyvirioSessionInfo>(KEYS.KEY_SES_INF);
            }
            set
            {
                Dm.Cookies.AlcPlayerPrefs.SaveEncObject(KEYS.KEY_SES_INF, value);
            }
        }




        /// <summary>
        /// Concatenates the first 4 characters of the session id, pssPF (or the fallback "psspf"
        /// when it is null) and the first 8 characters of the unique identifier. With session
        /// "abcd1234", pssPF null and identifier "0123456789", the result is "abcdpsspf01234567".
        /// </summary>
        public string GetMedInfVerfiy()
        {

            var si = cyvirioSessionInfo;
            if (si == null || si.sessionId == null) 
            {
                return null;            }

            var pssPf = RallarexPreInitializer.instance.pssPF;
            if(pssPf == null)
            {
                pssPf = "psspf";
            }
            var uid = ResVersionController.GetUniqueIdentifier().Substring(0,8);



            return si.sessionId.Substring(0, 4)  + pssPf + uid;
        }

        /// <summary>
        /// Clears the static cache so a later lookup finds the listener of a new PaymentDm.
        /// </summary>
        public override void Destroy()
        {
            _instance = null;
            base.Destroy();
        }
    }


    /// <summary>
    /// Fixes the method and its group at construction; subclasses supply init, verification and
    /// user text.
    /// </summary>
    public abstract class PaymentBaseListener : IPaymentListener
    {
        public PaymentMethod method;
        public PaymentMethodGroup methodGroup;
        public PaymentBaseListener(PaymentMethod method)
        
        {
            Debug.Log(method + " listener created");

            this.method = method;
            this.methodGroup = method.GetGroup();
        }
        public abstract void VerifyPayment();

        public abstract void InitListener();

        /// <summary>
        /// Default status text depends only on the global receipt flag, not on this listener's
        /// method.
        /// </summary>
        public virtual string GetStatusText()
        {
            if(PaymentDm.hasReceip)
            {
                return LangDm.ins.Lcl("full_app_mode_label");
            }
            else
            {
                return LangDm.ins.Lcl("restricted_app_mode_label");
            }
        }

        public abstract string GetUserInfo();

        public virtual void Destroy()
        {
        }
    }

    public class SerialKeyPaymentListener : PaymentBaseListener
    {

        /// <summary>
        /// Cache filled lazily by the static instance property and cleared in Destroy.
        /// </summary>
        static SerialKeyPaymentListener _instance;
        public SerialKeyPaymentListener(PaymentMethod method ) : base(method)
        {

        }
        /// <summary>
        /// Set for the duration of one CheckLisanceKey request and cleared once OnGetActReady has
        /// handled the response.
        /// </summary>
        ILisanceKeyCheckerListener _panelListener;
        public override void InitListener()
        {
            
        }

        /// <summary>
        /// Does nothing but log when offline. When dbKey is 0, a version check runs first to obtain
        /// one, because dbKey is sent as installId. GoOn runs whether or not that check succeeded.
        /// </summary>
        public override void VerifyPayment()
        {

            if(Application.internetReachability != NetworkReachability.NotReachable)
            {

                Action GoOn = () =>
                {
                 
                    // A passive licence goes through the full registration check. Any other state
                    // only has its stored key revalidated: failure marks it banned and revokes the
                    // payment, success marks it confirmed without calling OnKeyValidated, and the
                    // model is saved in every case, including a null response.
                    if (userModel.licanseState == UserLisanceState.passive)
                    {
                        CheckLisanceKey();
                    }
                    else
                    {
                        var form = new WWWForm();
                        form.AddField("installId", Dm.Cookies.AlcPlayerPrefs.dbKey);
                        var model = UserLisanceModelHelper.GetModel();
                        form.AddField("lisanceKey", model.LisanceKey);
                        var url = DirDm.AlcUrlProvider.GetProductKeyValidateUrl();
                        Debug.Log("GetProductKeyValidateUrl : "+ url);
                        LisanceServiceHelper.DoGETAsy<LisanceReqResultModel>(url, new Action<LisanceReqResultModel>((reqResult) =>
                        {
                            if (reqResult != null)
                            {
                                if (!reqResult.success)
                                {
                                    userModel.licanseState = UserLisanceState.banned;
                                    Debug.Log("key verify fail " + reqResult.message);

                                    var msg = LangDm.ins.Lcl("lkk_msg_"+reqResult.keyState,reqResult.message );
                                    OnKeyValidateFail(msg);
                                }
                                else
                                {
                                    userModel.licanseState = UserLisanceState.confirmed;
                                    Debug.Log("key verify success");
                                }
                            }
                            else
                            {
                                Debug.Log("reqResult is null");
                            }
                            UserLisanceModelHelper.SaveModel();

                        }), form);

                    }


                };

                if (Dm.Cookies.AlcPlayerPrefs.dbKey == 0)
                {
                  
                    var param = ResVersionController.instance.GetUpdateApiParams();

                    LisanceServiceHelper.DoGETAsy<versionDm.UpdateReqResultModel>(DirDm.AlcUrlProvider.GetVersionCheckUrl(), new Action<versionDm.UpdateReqResultModel>(updateRes =>
                    {
                        if (updateRes != null && !updateRes.isFail)
                        {
                            if (updateRes.config != null)
                            {
                                // Server-supplied settings are applied before dbKey is stored and
                                // before GoOn sends requests.
                                Dm.Serializable.AppSettings.ins.OverrideSettings(updateRes.config);
                            }
                            Dm.Cookies.AlcPlayerPrefs.dbKey = updateRes.dbKey;
                        }


                        GoOn();
                    }), param);
                }
                else
                {
                    GoOn();
                }
                


            }
            else
            {
                Debug.Log("internet sorunu ...");
            }
        }

        /// <summary>
        /// Reports success to PaymentDm, which may restart the app on a first purchase.
        /// </summary>
        public void OnKeyValidated()
        {
            PaymentDm.instance.OnPaymentSuccess(this);
        }
        public void OnKeyValidateFail(string msg)
        {
            PaymentDm.instance.OnPaymentValidationFail(this, msg);
        }

        #region user model
        /// <summary>
        /// Fetches the model from the helper on every access instead of caching it.
        /// </summary>
        public UserLisanceModel userModel
        {
            get
            {
                return UserLisanceModelHelper.GetModel();
            }
        }


        #endregion


        /// <summary>
        /// Maps the licence state to a localised label; any state not listed yields an empty
        /// string.
        /// </summary>
        public override string GetStatusText()
        {
            string text = "";


            var state = userModel.licanseState;
            switch (state)
            {
                case UserLisanceState.passive:
                    text = LangDm.ins.Lcl("key_state_passive");
                    break;

                case UserLisanceState.confirmed:
                    text = LangDm.ins.Lcl("key_state_confirmed");
                    break;

                case UserLisanceState.waitForConfirm:
                    text = LangDm.ins.Lcl("key_state_confirm_wait");
                    break;
                case UserLisanceState.banned:
                    text = LangDm.ins.Lcl("key_state_banned");
                    break;
                default:
                    break;
            }

            return text;
        }

        /// <summary>
        /// Appends a localised label followed by the first and last name joined with a space.
        /// </summary>
        public override string GetUserInfo()
        {

            var state = userModel;

            RallarexRichText rt = new RallarexRichText();
            rt.AppendText(LangDm.ins.Lcl("field_name"));
            rt.AppendText(state.Name + " " + state.Surname);
            return rt.ToString();
        }

        /// <summary>
        /// Null profile fields are sent as empty strings; the licence key is sent as stored.
        /// </summary>
        WWWForm GetParams()
        {
            WWWForm form = new WWWForm();
            form.AddField("installId", Dm.Cookies.AlcPlayerPrefs.dbKey);
            form.AddField("lang", ((int)LangDm.GetLang()).ToString());
            form.AddField("defLang", ((int)RallarexConfig.buildSettings.primartLanguage).ToString());

            var userData = userModel;
            form.AddField("lisanceKey", userData.LisanceKey);
            form.AddField("eMail", userData.EMail ?? "");
            form.AddField("name", userData.Name ?? "");
            form.AddField("surname", userData.Surname ?? "");
            form.AddField("phoneNumber", userData.PhoneNumber ?? "");


            return form;
        }

        /// <summary>
        /// The optional panel listener receives the outcome when OnGetActReady runs; the return
        /// value is whatever DoGETAsy reports for starting the request.
        /// </summary>
        public bool CheckLisanceKey(ILisanceKeyCheckerListener panelListener = null)
        {
            _panelListener = panelListener;
            var model = UserLisanceModelHelper.GetModel();
            var form = GetParams();

            var url = DirDm.AlcUrlProvider.GetUserRegisterUrl();
            Debug.Log("url : " + url);
            var res = LisanceServiceHelper.DoGETAsy<LisanceReqResultModel>(url, OnGetActReady, form);

            return res;
        }


        /// <summary>
        /// Handles three outcomes and always ends by releasing the panel listener and saving the
        /// model. A null model means a connection error and leaves the state waitForConfirm. A
        /// valid key confirms the licence and reports success. Any other response shows the server
        /// message and revokes the payment.
        /// </summary>
        void OnGetActReady(LisanceReqResultModel model)
        {
            if (model == null)
            {
                _panelListener?.OnCheckerServiceConnectionError();
                userModel.licanseState = UserLisanceState.waitForConfirm;
                ShowMessage("msg_no_internet_connection");
            }
            else if (LisanceReqResultDm.HasValidKey(model))
            {
                Debug.Log("actReady : " + model.message + " : " + model.keyState);

                if (!string.IsNullOrEmpty(model.keyRefId))
                {
                    Dm.Cookies.AlcPlayerPrefs.keyRegisterId = model.keyRefId;
                }

                // True when the licence was not yet confirmed: a passive state shows
                // "urun_anahtari_onaylandi", while an already confirmed one shows
                // "kullanici_bilgileri_guncellendi".
                var localCheckResult = userModel.licanseState != UserLisanceState.confirmed;
                Debug.Log("localcheckres :   resu : " + localCheckResult);
                string msg = "";
                userModel.licanseState = UserLisanceState.confirmed;

                // The state is set to confirmed before this call, and the call may trigger the
                // restart in PaymentDm.OnPaymentSuccess.
                OnKeyValidated();

                if (localCheckResult)
                {
                    ShowMessage("urun_anahtari_onaylandi");
                }
                else
                {
                    ShowMessage("kullanici_bilgileri_guncellendi");
                }

                Debug.Log(msg);


                _panelListener?.OnCheckerServiceReturnSuccess(model);
            }
            else if (model != null)
            {
                Comp.MessageBoxMed.ShowInfo(LangDm.ins.Lcl("lkk_msg_"+model.keyState,model.message) , 4, Comp.MessageBoxAlign.MiddleLeft);

                // Only these three key states mark the licence banned; other failures keep the
                // current state but still clear the key.
                if (model.keyState == "keyNotFound" || model.keyState == "keyGroupNotActive" || model.keyState == "keyBanned")
                {

                    userModel.licanseState = UserLisanceState.banned;
                }
                OnKeyValidateFail(null);
                userModel.LisanceKey = "";

                _panelListener?.OnCheckerServiceReturnWrong();
            }
            _panelListener?.DisposeCheckerReference();
            _panelListener = null;

            UserLisanceModelHelper.SaveModel();
        }

        /// <summary>
        /// Shows the localised text for 4 seconds, aligned middle-left.
        /// </summary>
        void ShowMessage(string langKey)
        {
            Comp.MessageBoxMed.ShowInfo(LangDm.ins.Lcl(langKey), 4, Comp.MessageBoxAlign.MiddleLeft);

        }


        /// <summary>
        /// Looks up the listener through PaymentDm.instance on first use and caches it; a null
        /// result is looked up again on the next access.
        /// </summary>
        public static SerialKeyPaymentListener instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = PaymentDm.instance.GetListenerOfType<SerialKeyPaymentListener>();
                }
                return _instance;
            }
        }

        /// <summary>
        /// Drops the cached instance and any pending panel listener, so a late response no longer
        /// notifies the panel.
        /// </summary>
        public override void Destroy()
        {
            _instance = null;
            _panelListener = null;
            base.Destroy();
        }
    }
}
