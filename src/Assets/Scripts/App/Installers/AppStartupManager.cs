/*
 * Boots the app's service singletons one at a time when the startup scene loads, then hands
 * control to the scene. AddSingletionItems builds a static queue of items, each with a progress
 * weight. MoveNext initializes the next item, polls it each frame through CheckCurrItem until it
 * reports ready, adds its weight to completedProgress and calls itself again until the queue is
 * empty. ManagerReadyAction then either notifies Rallarex in the main scene or prepares the
 * current scene's bundles, and finally destroys this object. Static flags make a later instance
 * destroy itself, unless SetLangChangeFlag(true) was called, in which case the old singletons are
 * torn down and rebuilt.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using App.EvneMex;
using App.EvneMex.GroupNav;
using App.EvneMex.Helpers;
using App.Core;
using App.Dm;
using Assets.Scripts.App.EvneMex.Helpers;
using static Assets.Scripts.App.Commands.SceneCommand;
using Assets.Scripts.App.Dm.Serializable;
using Assets.Scripts.Common.Core;
using Assets.Scripts.Common.Extensions.GameObjectExt;
using Assets.Scripts.Common.Utils;
using Assets.Scripts.Mdl.CaltaRex;
using Assets.Scripts.Mdl.IAP;
using Assets.Scripts.Mdl.Lms.LmsDownload;
using Assets.Scripts.Mdl.Lms.Services;
using Assets.Scripts.Mdl.PrayerTimes;
using Assets.Scripts.Mdl.Reward;
using UnityEngine;
using UnityEngine.SceneManagement;
using UniRx;


namespace Assets.Scripts.App.Installers
{
    public class AppStartupManager : MonoBehaviour
    {
        /// <summary>
        /// Sum of progressRatio over items that have finished; CheckCurrItem adds the current
        /// item's partial share on top of it.
        /// </summary>
        private float completedProgress;
        public AppSettings settings;
        /// <summary>
        /// Static so the built singletons outlive this object, which destroys itself once startup
        /// ends; a restart drains it in DisposeSelf.
        /// </summary>
        private static SmQueue<SingletionItem> que;
        private SingletionItem curr;
        /// <summary>
        /// Set once the first queue is built; Awake of any later instance checks it.
        /// </summary>
        private static bool initBefore;
        /// <summary>
        /// The polling subscription for the current item, disposed before the next item starts.
        /// </summary>
        public IDisposable currCoroutine { get; private set; }

        /// <summary>
        /// /// variable to create singletions from prefabs with their names
        /// </summary>
        public List<GameObject> prefabs;
        /// <summary>
        /// Set through SetLangChangeFlag. When true, the next AppStartupManager rebuilds everything
        /// instead of destroying itself, and ManagerReadyAction clears it again.
        /// </summary>
        private static bool _restartFlag = false;
        public static bool restartFlag => _restartFlag;
        private void Awake()
        {
            // A second copy without a restart request removes itself, and the existing singletons
            // stay.
            if (initBefore)
            {
                if (!_restartFlag)
                {
                    Destroy(gameObject);
                    Debug.Log("**** AppStartupManager singletion classı daha onceden tanımlanmıs");
                    return;
                }

                // On a restart request the old singletons are torn down first, so the fresh queue
                // does not sit beside them.
                DisposeSelf();
            }

            InitializeManager();
        }

        private void DisposeSelf()
        {
            Debug.Log("singletionlar destroy ediliyor ..................");
            if (que != null)
            {
                // Pops until the queue returns null, destroying each singleton and dropping both
                // references to it. que is then cleared, so MoveNext only sees the new queue.
                var ssingletion = que.Pop();
                while (ssingletion != null)
                {
                    Debug.Log(ssingletion.obj.ToString());
                    ssingletion.obj.Destroy();
                    ssingletion.obj = null;
                    ssingletion.asyObj = null;
                    ssingletion = que.Pop();
                }
                que = null;
            }
        }

        private bool isComplete;

        public static void SetLangChangeFlag(bool val)
        {
            _restartFlag = val;
        }

        private void ClearSingletions()
        {
        }

        private void InitializeManager()
        {
            // Resets per-run state for this new instance before the queue is rebuilt.
            isComplete = false;
            completedProgress = 0;

            if (!RallarexPreInitializer.isInitBefore)
            {
                // The value is unused; only the read matters, so the pre-initializer instance is
                // obtained before the singletons are built.
                var x = RallarexPreInitializer.instance;
            }
            AddSingletionItems();

            MoveNext();
        }

        public static void PreInitialize(RallarexPreInitializer preInitializer)
        {
            // If no build settings asset is assigned, a default BuildSettings is stored so
            // RallarexConfig.buildSettings is not left unset.
            var bset = preInitializer.buildSettings;
            if (bset == null)
            {
                Debug.LogWarning("build Settings asset set edilmemiş");
                RallarexConfig.buildSettings = new BuildSettings();
                return;
            }

            RallarexConfig.buildSettings = bset;
        }

        private void Start()
        {
        }

        private void MoveNext()
        {
            if (isComplete)
            {
                Debug.Log("startup manager completed.................");
                return;
            }
            if (currCoroutine != null)
            {
                currCoroutine.Dispose();
            }

            // Items come out in the order AddSingletionItems added them, and each starts only
            // after the previous one is ready, so later items can rely on earlier ones.
            var nextItem = que.GetNext();
            if (nextItem != null)
            {
                curr = nextItem;
                Debug.Log(curr.obj.GetType().Name + " initialize");
                curr.obj.Initialize();

                // Completion fires when CheckCurrItem returns, that is, once the item is ready.
                // The item's ratio is then added and the next item is started. The wait ends with
                // this manager, so a restart's new queue is not advanced by an older wait.
                currCoroutine = Observable.FromCoroutine(() => CheckCurrItem(), false).Subscribe(x => { return; }, () =>
                {
                    completedProgress += curr.progressRatio;
                    UpdateProgress(completedProgress);
                    MoveNext();
                    return;
                }).AddTo(this);
                return;
            }
            // Queue exhausted: move on to the hand-off.
            CorReadyAction();
        }

        private void CorReadyAction()
        {
            StartCoroutine(ManagerReadyAction());
        }

        private void UpdateProgress(float _progress)
        {
            if (Rallarex.ins != null)
            {
            }
        }

        private IEnumerator CheckCurrItem()
        {
            while (!curr.IsReady())
            {
                // Example: with completedProgress 0 and ResManager (ratio 1) reporting 0.4, the
                // reported value is 0 + 0.4 × 1 = 0.4; items with ratio 0 add nothing.
                UpdateProgress(completedProgress + curr.asyObj.progress() * curr.progressRatio);
                yield return null;
            }
        }

        private IEnumerator ManagerReadyAction()
        {
            // A restart waits 0.2 seconds instead of one end of frame before the hand-off.
            if (!_restartFlag)
                yield return new WaitForEndOfFrame();
            else
                yield return new WaitForSeconds(.2f);
            Debug.Log("manager ready  0");
            GroupNavListener.AddListeners();
            var scene = SceneManager.GetActiveScene();
            // The main scene waits for Rallarex.ins; any other scene needs a node in the dm to
            // prepare its bundles before it initializes.
            if (scene.name == SceneName.MainScene.ToString())
            {
                // Polls once per end of frame until Rallarex.ins exists.
                while (Rallarex.ins == null)
                {
                    Debug.Log("frame end bekleniyor " + Time.time);
                    yield return new WaitForEndOfFrame();
                }
                Debug.Log("manager ready  1");
                Rallarex.ins.OnSingletionsReady();
            }
            else
            {
                var sceneDm = ResManager.ins.dm.GetSceneDm(scene.name);
                if (sceneDm != null)
                {
                    ResManager.ins.PrepareSceneBundles(sceneDm, () =>
                    {
                        SceneChangeHandler.SceneInitiliation(sceneDm);
                    });
                }
                else
                {
                    Debug.LogError(scene.name + " scene sine ait xml de node yok ");
                }
            }
            // Clearing the flag means a later instance is destroyed again in Awake unless a new
            // restart is requested. Destroying this object also ends any subscription tied to it
            // with AddTo.
            _restartFlag = false;
            isComplete = true;
            Destroy(gameObject);
            curr = null;
        }

        private void AddSingletionItems()
        {
            // The first-run cleanup and PerResIO.Init run before any singleton is created.
            FirstRunChecker.Run();
            PerResIO.Init();
            // This local shadows the public settings field, which is not assigned here; the same
            // instance is queued below.
            var settings = AppSettings.CreateInstance();

            que = new SmQueue<SingletionItem>();

            // Queue order is initialization order. Only ResManager has weight 1, so it carries the
            // whole progress bar and the weights sum to 1.
            AddQueItem(new PaymentDm(), 0);

            AddQueItem(CookieHelper.Create(), 0);
            AddQueItem(new ResVersionController(), 0);
            AddQueItem(settings, 0);
            AddQueItem(new LangDm(), 0);
            AddQueItem(new InAppBundleHelper(), 0);
            AddQueItem(new ResManager(), 1);
            AddQueItem(new SceneMediator(), 0);
            AddQueItem(new LmsDataService(), 0);
            // Facade receives the prefab list before prefabs is set to null below.
            AddQueItem(new Facade(prefabs), 0);
           
            AddQueItem(new CGReg(), 0);
            AddQueItem(new RewardService(), 0);
            AddQueItem(new CollectiveBundleDownloader(), 0);
            AddQueItem(new RallarexPrayerTime(), 0);
            // CalvaRex is initialized directly, outside the queue, before MoveNext runs.
            Singleton<CalvaRex>.Instance.Init();

            // Runs on the first startup in this process only, because initBefore is static and is
            // set right after.
            if (!initBefore)
            {
                ClearUnusedResourceFiles();
            }
            initBefore = true;
            prefabs = null;
        }

        private void ClearUnusedResourceFiles()
        {
        }

        private void AddSingletionComponent<T>(string compName) where T : Component
        {
            gameObject.AddComponentAsChild<T>(compName);
        }

        private SingletionItem AddQueItem(ISingletion obj, float ratio)
        {
            // asyObj is the same object seen as IAsySingletion, or null when it does not implement
            // that interface.
            var item = new SingletionItem { obj = obj, progressRatio = ratio };
            var asy = obj as IAsySingletion;
            item.asyObj = asy;
            que.Add(item);
            return item;
        }

        private void Update()
        {
        }
    }
}
