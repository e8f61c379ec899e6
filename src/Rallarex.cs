/*
 * Keeps one persistent app root alive across scene loads and drives startup. When a second
 * instance wakes, it replaces the first. Awake sets up the splash. OnSingletionsReady may play a
 * PC intro video, then fires the first scene command. The flag blockSplashShowAction links these
 * steps: it is set once the startup splash is shown, so the next ShowSplash request only runs its
 * callback, and the scene fader stays idle until the start command is fired. Other code can wait
 * for Awake through AwakeAsObservable, and each frame the Escape key is turned into a
 * BackButtonCommand.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using App.EvneMex;
using App.EvneMex.Helpers;
using App.Comp;
using App.Dm;
using Assets.Scripts.App.Commands;
using Assets.Scripts.App.Comp.RallarexUI.RallarexSplash;
using Assets.Scripts.App.Comp.Effects;
using Assets.Scripts.App.Installers;
using Assets.Scripts.Common.CommonComps.AskParent;
using Assets.Scripts.Common.CommonComps.MiscComps;
using Assets.Scripts.Mdl.MusicBox;
using Assets.Scripts.Mdl.Media.Video;
using UniRx;
using UnityEngine;

public class Rallarex : MonoBehaviour
{

    private bool calledAwake;
    /// <summary>
    /// Created lazily by AwakeAsObservable when a caller subscribes before Awake has run; Awake
    /// then emits once and completes it.
    /// </summary>
    private Subject<Unit> awake;
    public String startSceneKey = "";
    
    public MusicBoxMediator musicBox;

    static Rallarex _ins;
    /// <summary>
    /// Static, so it outlives any single instance and tells a later Awake that a root has already
    /// run its startup.
    /// </summary>
    static bool _isInitialized;

    public static Rallarex ins
    {
        get
        {
            // Unity's bool conversion is false for a destroyed object as well as for null, so a
            // destroyed instance triggers a fresh scene search; the result is still null if no
            // instance exists.
            if (_ins)
            {
                return _ins;
            }

           
            _ins = FindObjectOfType<Rallarex>();

            return _ins;
           
        }
    }

    SceneCommand startSceneCommand;

    private void Awake()
    {
        Debug.Log("uz_app");
        Debug.Log("rallarex awake called ");
        // The first instance claims the singleton. A later, different instance destroys the
        // current one and takes its place, so the newest root wins and startup runs again for it.
        if (!_isInitialized)
        {
            _isInitialized = true;
            DontDestroyOnLoad(gameObject);
            _ins = this;
            StartManuel();
        }
        else
        {
            if (this != _ins)
            {
                _ins.RallarexDestroy();
                
                DontDestroyOnLoad(gameObject);
                _ins = this;
                StartManuel();
            }
        }

        this.calledAwake = true;

        // Wakes subscribers that asked before Awake; callers that arrive later get an immediate
        // value from AwakeAsObservable instead.
        if (awake != null)
        {
            awake.OnNext(Unit.Default);
            awake.OnCompleted();
        }
    }

    void test()
    {
       
        AskParentWindow.Open((x=> 
                              {
                        Debug.Log(x.ToString() + " click action ...");
        
                              }));
        
    }


  /// <summary>
  /// Tears down an outgoing instance: it stops the music box and disposes any pending awake subject
  /// before destroying the game object.
  /// </summary>
  protected  void RallarexDestroy()
    {
        if (musicBox != null)
        {
            musicBox.Destroy();
            musicBox = null;
        }

        if (this.awake != null)
        {
            this.awake.Dispose();
            this.awake = null;
        }

        // The toast on screen is a child of this object and goes with it.
        Toast.Dismiss();
        Destroy(this.gameObject);
        
        
    }

    public IObservable<Unit> AwakeAsObservable()
    {
        // Example: called before Awake, it creates and returns the subject, which Awake later
        // fires once and completes. Called after Awake, it returns an observable that yields one
        // Unit at once.
        return calledAwake ? Observable.Return(Unit.Default) : this.awake ?? (this.awake = new Subject<Unit>());
    }

    public RallarexSplashCanvas splashPrefabTr;
    public SplashMediator splashMed;
    public TimeOutManager timeOut;
    public AppStartupManager starterRef;

    private void StartManuel()
    {
        // Keeps the screen from sleeping and caps rendering at 16 frames per second for the whole
        // app.
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        Application.targetFrameRate = 16;
        
        // The mediator is built once per instance and the splash is shown without animation. The
        // flag set afterwards makes the next ShowSplash call skip showing and only run its
        // callback.
        if (splashMed == null)
        {
            Debug.Log("start manuel 1");
            splashMed = new SplashMediator();
            splashMed.viewParent = this.transform;
                   splashMed.RegisterPrefab(splashPrefabTr);
            ShowSplash(null, false);
            blockSplashShowAction = true;
        }

       
    }


    public void OnSingletionsReady()
    {
        Debug.Log(" _ ____________________________  ___ load menu scene ______________________________________________" + RallarexConfig.isPc);


       // Chooses the first scene: MapMenu, unless startSceneKey is non-empty. The command is built
       // on the first run and reused afterwards, so a later change to startSceneKey does not reach
       // it. Clearing the flag lets later splash and fader requests show normally.
       Action goOn = () =>
                     {
                         String st = SceneName.MapMenu.ToString();
                         if (!string.IsNullOrEmpty(startSceneKey))
                         {
                             st = startSceneKey;
                         }


                         if (startSceneCommand == null)
                         {
                             startSceneCommand = new SceneCommand
                                                 {
                                                     sceneKey = st
                                                 };
                         }

                         Facade.ins.Fire(startSceneCommand);


                         blockSplashShowAction = false;
                     };



       if (RallarexConfig.isPc )
       {
         if (!introPlayer)
         {
             AppIntroPlayer  con = ResourcesHelper.LoadDeskopPrefab<AppIntroPlayer>("PcAppIntroContainer");
             introPlayer =Instantiate(con,transform,false);

             Debug.Log("introplayer  : " + introPlayer.name);
         }
           
       }

       // The intro plays only on PC, outside a restart, and when a video file exists. The player
       // receives goOn and must call it, or the start scene is never fired.
       if (!AppStartupManager.restartFlag  && RallarexConfig.isPc &&AppIntroPlayer.HasVideoFile() )
       {
           
           introPlayer.gameObject.SetActive(true);
           Debug.Log("intro will init -1");
           introPlayer.StartAsObservable().Subscribe(
               x =>
               {
                   Debug.Log("intro will init");
                   introPlayer.InitPlayer(goOn);
               });
       }
       else
       {
           goOn();
       }
    }

    public void ShowSplash(Func<Boolean> initialCompleteActionRef,bool animate =true)
    {
        // While the startup splash is still up, the callback runs at once and the flag is cleared,
        // so only one request is absorbed this way.
        if (blockSplashShowAction)
        {
            if (initialCompleteActionRef != null)
            {
                initialCompleteActionRef();
            }

            blockSplashShowAction = false;
            return;
        }

        if (splashMed != null)
        {
            splashMed.ShowSplash(initialCompleteActionRef,animate);
        }
        else
        {
            Debug.Log("splash med yok ...");
            if (initialCompleteActionRef != null)
            {
                initialCompleteActionRef();
            }
        }
    }

    public  void HideSplash()
    {
        // Relies on StartManuel having created the mediator.
        splashMed.HideSplash();
    }
    /// <summary>
    ///  ekran fader
    /// </summary>
    public SceneFader sceneFader;
    private bool  blockSplashShowAction = false;

    public AppIntroPlayer introPlayer;

    public void ShowSceneFader(SceneAction sceneAction)
    {
        // The fade-in is skipped while the startup splash flag is set.
        if (!blockSplashShowAction)
        {
            sceneFader.StartFadeIn(sceneAction);    
        }
        
    }
    public void HideSceneFader()
    {
        sceneFader.StartFadeOut();
    }
    private void Update()
    {
        
        // Unity also reports the Android back button as Escape. Nothing is sent if the Facade is
        // not yet available.
        if (Input.GetKeyUp(KeyCode.Escape))
        {
            if (Facade.ins != null)
            {
                Facade.ins.Fire(new BackButtonCommand());
            }
        }
    }

    public void PauseMusicBox()
    {
        if (musicBox != null)
        {
            musicBox.Pause();
            musicBox.KillCurrentLoadingProgress();
        }
        
    }
    

    IEnumerator DelayedAction(Action act, float waitTime)
    {
        yield return new WaitForSeconds(waitTime);
        act();
    }
    
}
