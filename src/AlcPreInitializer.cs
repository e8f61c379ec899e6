/*
 * Unity component that pre-initializes the app once. On Awake it keeps its GameObject alive across
 * scene loads. The first time it has a build-settings reference, it records itself as the shared
 * instance, sets a static flag and hands itself to AppStartupManager.PreInitialize. Later copies
 * see the flag and skip that hand-off. The static accessor returns the recorded instance, or logs
 * an error and returns null.
 */
using Assets.Scripts.App.Installers;
using App.Dm;
using UnityEngine;
public class AlcPreInitializer : MonoBehaviour
{
    static AlcPreInitializer _instance;
    /// <summary>
    /// These values reach the rest of startup only through the instance passed to PreInitialize or
    /// through the static accessor.
    /// </summary>
    public string pssStreamData,pssDataLite,pssLkk,pssPF;

    public static bool UzTargetted
    {
        get { return true; }
    }
    public static bool TrTargetted
    {
        get { return false; }
    }
    public BuildSettings buildSettings;
    public static bool isInitBefore { get; private set; }
   
    void Awake()
    {
        Debug.Log("preinitializer awake ...");
        // A copy is skipped only when an instance exists and initialization has already run. A
        // copy that gets past this check still persists itself and, in InitComp, replaces the
        // recorded instance.
        if (_instance != null && isInitBefore) return;
        DontDestroyOnLoad(gameObject);
        InitComp();
    }


        void InitComp()
    {
        Debug.Log("preinitializer worked");
        if(buildSettings)
        {
               _instance = this;
                // The flag is set only inside the buildSettings branch, so a copy without settings
                // never blocks a later copy from initializing.
                if (!isInitBefore)
                {

                    isInitBefore = true;

                    // UzTargetted is fixed to true, so this amounts to checking the primary
                    // language against uz. A mismatch is only logged; startup still continues.
                    if (UzTargetted &&  buildSettings.primartLanguage!=AlcLang.uz)
                    {
                        Debug.LogError("wrong preinitializer data has set");
                    }
                    AppStartupManager.PreInitialize(this);
                }
        }

    }

    




    [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.BeforeSceneLoad)]
    static void OnBeforeSceneLoadRuntimeMethod()
    {
    }
    public static AlcPreInitializer instance
    {
        get
        {
            if (_instance)
            {
                return _instance;

            }
            else
            {
                   Debug.LogError("alcpreinitializer must be called before");
                   return null;
            }
        }
    }
    void OnDestroy()
    {
        
    }

  
}
