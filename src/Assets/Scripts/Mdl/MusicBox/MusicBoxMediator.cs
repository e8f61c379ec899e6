/*
 * Runs a looping music player over a track list read from an XML resource. Each track is loaded
 * either from an asset bundle or through UnityWebRequest from disk or a remote path, then played
 * on one shared AudioSource. Progress lives in the audioState ReactiveProperty: SetAudioState
 * copies it onto the current track, and OnSoundStateChanged forwards it to the view. A per-frame
 * UniRx subscription moves Preparing to Playing once the source starts, and moves Playing to
 * Finished, then to the next track, once it stops. InitMusicBox must run first because it builds
 * the list, the source and audioState; SetPlayerView triggers it on first use.
 */
using Assets.Scripts.Common.FenbetoMvc;
using Assets.Scripts.Common.FenbetoMvc.Core;
using Assets.Scripts.Mdl.MusicBox.MBUI;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using App.EvneMex;
using App.EvneMex.Helpers;
using App.EvneMex.ResDownloader;
using App.Dm;
using Assets.Scripts.App.Comp.RallarexUI.RallarexWindows;
using Assets.Scripts.App.Comp.SceneComp;
using Assets.Scripts.Common.Extensions.GameObjectExt;
using Assets.Scripts.Mdl.Media.Sound;
using UniRx;
using UnityEngine;
using UnityEngine.Networking;

namespace Assets.Scripts.Mdl.MusicBox
{
    /// <summary>
    /// IWindowMediator is met by ShowWindow and HideWindow at the end, which map onto ShowView and
    /// ClosePanel.
    /// </summary>
    public class MusicBoxMediator : PrefabMediator<MusicBoxView>, IWindowMediator
    {
        /// <summary>
        /// Created anew on every InitMusicBox call and null until then, so members that read
        /// audioState.Value need InitMusicBox to have run.
        /// </summary>
        public ReactiveProperty<AudioState> audioState { get; private set; }

        public override bool LazyLoad => false;
        public override bool IsSingle => false;

        public const string NAME = "MusicBox";

        /// <summary>
        /// Filled by InitFileList; fileIndex indexes into it, and the view builds its list items
        /// from this same list.
        /// </summary>
        private List<AudioBundleFileDm> mp3FileList;
        public AudioBundleFileDm currentAudioDm;
        private string rootPath;
        public AudioSource audioSourceRef;

        /// <summary>
        /// When true and InitMusicBox gets -1, the first track is picked at random from indexes 0
        /// to 2 instead of 0.
        /// </summary>
        private bool playRandomAtStart = true;
        private float waitTime;
        public int fileIndex;
        /// <summary>
        /// Used only for the track started by InitMusicBox; later plays through PlaySound(index)
        /// default to 1.
        /// </summary>
        private float volume = 0.85f;

        private Coroutine prepareCoroutine;
        /// <summary>
        /// Held so a later PlaySound, Pause or Destroy can abort a download still in flight;
        /// PrepareClip clears it when its request finishes.
        /// </summary>
        private UnityWebRequest currClipRequest;
        private string labelText;
        /// <summary>
        /// Stored because PrepareClip reads it only once the clip is ready, possibly frames after
        /// PlaySound returned.
        /// </summary>
        private float currVolume = 1f;

        /// <summary>
        /// Gates OnSoundStateChanged, so state changes reach the view only after ShowView has run
        /// for the current view.
        /// </summary>
        private bool isViewInit = false;
        /// <summary>
        /// Per-frame Update subscription; Pause and Destroy dispose it, and PlaySound, Resume and
        /// InitMusicBox recreate it when it is null.
        /// </summary>
        private IDisposable looper;
        private bool needsInitialize = true;
        /// <summary>
        /// Set when the user pauses, so SetPlayerView does not auto-resume a track the user
        /// stopped.
        /// </summary>
        private bool userLockFlag = false;
        private bool sceneNavLockFlag = false;
        /// <summary>
        /// Set by SceneWillChange when it pauses a playing track, so a later qualifying scene
        /// change resumes it once.
        /// </summary>
        private bool resumeOnSceneBackFlag = false;
        private bool useBundleClips = false;

        private PostBundleDownloader bundleDownloader;

        public MusicBoxMediator() : base(NAME, ViewSetMethod.FromReference)
        {
            needsInitialize = true;
            userLockFlag = false;
            sceneNavLockFlag = false;
            isViewInit = false;
            // Android, iOS and the Windows editor load clips from the asset bundle; other
            // platforms fetch mp3 files by path.
            if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer
                  || Application.platform == RuntimePlatform.WindowsEditor)
            {
                useBundleClips = true;
            }
            else
            {
                useBundleClips = false;
            }
        }


        public override void InitPrefabFromResources()
        {
            base.InitPrefabFromResources();
        }

        public void InitMusicBox(int startIndex = -1)
        {
            #region init process

            isViewInit = false;
            needsInitialize = false;
            if (mp3FileList == null)
            {
                InitFileList();
            }
            InitAudioSource();
            audioState = new ReactiveProperty<AudioState>(AudioState.Idle);

            // UniRx ReactiveProperty replays its current value on subscribe, so
            // OnSoundStateChanged receives Idle at once.
            audioState.Subscribe(OnSoundStateChanged);
            #endregion

            // Example: startIndex -1 with playRandomAtStart true gives Random.Range(0, 3), so 0, 1
            // or 2, because the int overload excludes its upper bound.
            int index = startIndex;
            if (startIndex == -1)
            {
                if (playRandomAtStart)
                {
                    index = UnityEngine.Random.Range(0, 3);
                }
                else
                {
                    index = 0;
                }
            }

            if (looper == null)
            {
                looper = Observable.EveryUpdate().Subscribe(Update);
            }

            // Without the auto-start setting only the state and the loop are prepared; nothing
            // plays until a click.
            if (CookieHelper.appCookie.musicBoxAutoStartOn)
            {
                PlaySound(index, this.volume);
            }
        }

        private void InitAudioSource()
        {
            // Runs only while no source is cached, and reuses an existing child named
            // music_box_audio under Alc.ins, so repeated inits share one AudioSource.
            if (!audioSourceRef)
            {
                string _audioName = "music_box_audio";
                if (Alc.ins)
                {
                    Transform traBgAudio = Alc.ins.transform.Find(_audioName);
                    if (traBgAudio)
                    {
                        audioSourceRef = traBgAudio.GetComponent<AudioSource>();
                    }
                    else
                    {
                        audioSourceRef = Alc.ins.gameObject.AddComponentAsChild<AudioSource>(_audioName);
                    }
                }
                else
                {
                    // Without Alc.ins the source is attached to the current scene's object
                    // instead.
                    GameObject sceneObj = SceneMediator.ins.GetGameObject();
                    audioSourceRef = sceneObj.gameObject.AddComponentAsChild<AudioSource>(_audioName);
                }
            }
        }

        public void SetPlayerView(MusicBoxView musicBoxView)
        {
            // Reset so that no state change reaches the new view until ShowView has set it up.
            isViewInit = false;
            SetView(musicBoxView);
            if (needsInitialize)
            {
                InitMusicBox(-1);
            }
            else
            {
                // On later views only a Paused track resumes, and only with auto-start on and no
                // user pause; Idle or Finished tracks stay stopped.
                if (CookieHelper.appCookie.musicBoxAutoStartOn && !userLockFlag && (audioState.Value == AudioState.Paused))
                {
                    Resume();
                }
            }
        }

        public void PlaySound(int index, float volume = 1f)
        {
            // An index at or past the end is only logged: no state changes and nothing plays.
            if (index >= mp3FileList.Count)
            {
                Debug.LogWarning(index + " : " + mp3FileList.Count + " olan liste boyutunu asiyor");
            }
            else
            {
                if (looper == null)
                {
                    looper = Observable.EveryUpdate().Subscribe(Update);
                }
                userLockFlag = false;
                AudioBundleFileDm dm = mp3FileList[index];
                if (dm.currState == AudioState.Preparing && currentAudioDm == dm)
                {
                    // ayni dosya preloading iken tekrar play 'a basarsa bir sey yapma
                    return;
                }
                // The track already current is marked Finished and deselected before switching. If
                // it was still loading, its coroutine and request are cancelled first, so its clip
                // cannot start over the new one.
                if (currentAudioDm != null)
                {
                    if (currentAudioDm.currState == AudioState.Preparing)
                    {
                        //preparation case - oynatmadan basilirsa
                        if (prepareCoroutine != null)
                        {
                            Alc.ins.StopCoroutine(prepareCoroutine);
                        }
                        if (currClipRequest != null)
                        {
                            currClipRequest.Abort();
                            currClipRequest.Dispose();
                        }
                    }
                    SetAudioState(AudioState.Finished);
                    currentAudioDm.isSelected = false;
                }

                currentAudioDm = dm;
                currentAudioDm.isSelected = true;
                fileIndex = index;
                // The state stays Preparing until Update sees the AudioSource playing.
                SetAudioState(AudioState.Preparing);
                this.currVolume = volume;
                // Without Alc.ins no coroutine starts and the track stays in Preparing.
                if (Alc.ins)
                {
                    prepareCoroutine = Alc.ins.StartCoroutine(PrepareClip());
                }
            }
        }

        private IEnumerator PrepareClip()
        {
            // Captured up front so that the loaded clip and the disk write refer to the track this
            // coroutine was started for.
            var dm = currentAudioDm;
            if (useBundleClips)
            {
                // Waits until the bundle download leaves the Downloading state. If the bundle ends
                // in any state but Ready, nothing plays and the state goes to Idle.
                while (bundleDownloader.currState == PostBundleState.Downloading)
                {
                    yield return new WaitForEndOfFrame();
                }
                if (bundleDownloader.currState == PostBundleState.Ready)
                {
                    AudioClip clip = bundleDownloader.LoadAsset<AudioClip>(dm.name);
                    PlaySound(clip, currVolume);
                }
                else
                {
                    SetAudioState(AudioState.Idle);
                }
            }
            else
            {
                // The local file path comes first; tracks not yet on disk are fetched from their
                // remote path instead.
                string path = "file://" + dm.discPath;
                string loadPath = path;
                if (!dm.existOnDisc)
                {
                    loadPath = dm.GetRemotePath();
                }
                UnityWebRequest www = UnityWebRequestMultimedia.GetAudioClip(loadPath, AudioType.MPEG);
                www.useHttpContinue = false;
                // Exposed through currClipRequest so PlaySound and Pause can abort it while the
                // coroutine waits.
                currClipRequest = www;

                yield return www.SendWebRequest();

                // Network or HTTP errors leave the track Idle without playing.
                if (www.isNetworkError || www.isHttpError)
                {
                    Debug.Log(loadPath ?? "");
                    Debug.Log(www.error);
                    SetAudioState(AudioState.Idle);
                }
                else
                {
                    Debug.Log("********************************** request edildi ................." + loadPath);
                    
                    AudioClip myClip;
                    myClip = DownloadHandlerAudioClip.GetContent(www);
                    // A remotely fetched track has its raw bytes written to discPath, creating the
                    // directory if needed, so the next play loads it from disk.
                    if (!dm.existOnDisc)
                    {
                        byte[] results = www.downloadHandler.data;
                        AlcFileInfo fileinfo = new AlcFileInfo(dm.discPath);
                        if (!Directory.Exists(fileinfo.dirPath))
                        {
                            Directory.CreateDirectory(fileinfo.dirPath);
                        }
                        File.WriteAllBytes(dm.discPath, results);
                        dm.OnDownloadEnd();
                    }
                    // Waits frame by frame until Unity finishes loading the clip data.
                    while (myClip.loadState == AudioDataLoadState.Loading)
                    {
                        yield return new WaitForEndOfFrame();
                    }
                    if (myClip.loadState == AudioDataLoadState.Failed)
                    {
                        // sound clip couldn't be loaded
                        Debug.Log("sound load fail");
                    }

                    PlaySound(myClip, currVolume);
                }
                // Cleared before Dispose, so the other methods do not reach this request once it
                // is disposed.
                currClipRequest = null;
                www.Dispose();
            }
        }

        private void PlaySound(AudioClip clip, float volume = 1f)
        {
            if (view)
            {
                view.UpdatePlayingLabel();
            }
            // Stays Preparing even though Play is called here; Update switches to Playing on the
            // first frame the source reports isPlaying.
            SetAudioState(AudioState.Preparing);
            AudioSource src = audioSourceRef;

            src.clip = clip;
            src.volume = volume;
            src.Play();
        }


        private void InitFileList()
        {
            mp3FileList = new List<AudioBundleFileDm>();
            // Expects a root element carrying rootPath, plus bundleName on bundle platforms, with
            // one file child per track.
            string xmlData = PerResIO.GetRallarexResXmlText("musicList");
            XmlDocument musicListXml = new XmlDocument();
            musicListXml.LoadXml(xmlData);

            XmlNodeList nodeList = musicListXml.SelectNodes("/root/file");
            int filesLength = nodeList.Count;
            rootPath = musicListXml.DocumentElement.Attributes["rootPath"].Value;
            if(useBundleClips)
            {
                string bundleName = musicListXml.DocumentElement.Attributes["bundleName"].Value;
                // The bundle download starts here, before any track plays; PrepareClip later waits
                // for it to leave Downloading.
                bundleDownloader = PostBundleDownloader.CreateInstance(bundleName);
                bundleDownloader.SetAsPermanentBundle();
                bundleDownloader.PrepareBundle();
            }

            for (int i = 0; i < filesLength; i++)
            {
                // List order follows document order, which fixes fileIndex and the numbering shown
                // in the view.
                AudioBundleFileDm dm = new AudioBundleFileDm(nodeList[i], rootPath);
                mp3FileList.Add(dm);
            }
        }

        public void ResumeClickAction()
        {
            // Paused resumes in place; Idle or Finished restarts the track at fileIndex; Playing
            // and Preparing ignore the click.
            if (audioState.Value == AudioState.Paused)
            {
                userLockFlag = false;
                Resume();
            }
            else
            {
                if (audioState.Value == AudioState.Idle || audioState.Value == AudioState.Finished)
                {
                    PlaySound(fileIndex);
                }
            }
        }

        public void PauseClickAction()
        {
            // userLockFlag is set only when the pause actually acts.
            if (audioState.Value == AudioState.Playing || audioState.Value == AudioState.Preparing)
            {
                userLockFlag = true;
                Pause();
            }
        }

        /// <summary>
        /// The update loop is stopped even while Preparing. In that case the load is cancelled and
        /// the state goes to Idle, so a resume click starts the track again.
        /// </summary>
        public void Pause()
        {
            if (looper != null)
            {
                Debug.Log("looper kapatıldı state : ");
                looper.Dispose();
                looper = null;
            }
            // From Playing the source is paused rather than stopped, so UnPause continues from the
            // same position.
            if (audioState.Value == AudioState.Playing)
            {
                view?.Pause();
                audioSourceRef.Pause();
                SetAudioState(AudioState.Paused);
            }
            else if (audioState.Value == AudioState.Preparing)
            {
                KillCurrentLoadingProgress();
                audioSourceRef.Stop();
                SetAudioState(AudioState.Idle);
            }

        }

        public void KillCurrentLoadingProgress()
        {
            if (prepareCoroutine != null)
            {
                Alc.ins.StopCoroutine(prepareCoroutine);
                prepareCoroutine = null;
            }
            if (currClipRequest != null)
            {
                // Abort is called only while the request is still running; Dispose is needed in
                // either case.
                if (!currClipRequest.isDone)
                {
                    currClipRequest.Abort();
                }
                currClipRequest.Dispose();
                currClipRequest = null;
            }
        }

        /// <summary> 1. fazda page'ler arasında geçişte auto listen songu durdurma ozelligi icin tasarlandı , lakin 
        /// aday zikir varken auto listen calismaya devam ediyor
        /// </summary>
        public void SceneWillChange(SceneResDm newSceneDm, SceneResDm activeSceneDm)
        {
            bool prevStateIsPlaying = (this.audioState.Value == AudioState.Playing);
            bool actionToPerform = false;
            //yeni file varsa ve gideceğı yer , sahne veya chapter ise : true , diğer durumlarda false

            //MapMenuda hiçbir zaman auto listen devam etmesin. (elifba mekhece, elifba tecvid, muntahabat-i salavat)
            //MainScenedeyken de hiçbir zaman auto listen devam etmesin (crash olmuyordu ancak log yağıyordu)
            bool toMapMenu = false;
            if (newSceneDm.name == SceneName.MapMenu.ToString())
            {
                toMapMenu = true;
            }
            // MapMenu and MainScene return before anything changes: the track keeps its state and
            // the resume flag is left as it is.
            if (toMapMenu || (newSceneDm.name == SceneName.MainScene.ToString()))
            {
                return;
            }

            // Chapter, ChapterSet and any scene whose name contains Player pause the music; Book
            // scenes and ImageSelect games resume it; other group types leave actionToPerform
            // false.
            GroupType nsType = newSceneDm.parent.type;
            if (nsType == GroupType.Chapter || nsType == GroupType.ChapterSet || newSceneDm.name.Contains("Player"))
            {
                actionToPerform = true;
            }
            else if (nsType == GroupType.Book)
            {
                actionToPerform = false;
            }
            else if (nsType == GroupType.Game)
            {
                if (newSceneDm.name.Contains("ImageSelect"))
                {
                    actionToPerform = false;
                }
                else
                {
                    actionToPerform = true;
                }
            }
            // Example: playing while entering a Chapter pauses and sets the flag; later, still
            // paused, entering a Book scene resumes. Playing into a Book scene, or paused into a
            // Chapter, changes nothing.
            if (prevStateIsPlaying && actionToPerform)
            {
                resumeOnSceneBackFlag = true;
                Pause();
            }
            else if (!prevStateIsPlaying && !actionToPerform)
            {
                if (resumeOnSceneBackFlag)
                {
                    resumeOnSceneBackFlag = false;
                    Resume();
                }
            }
        }

        public void Resume()
        {
            // Sets Playing directly, since UnPause continues the loaded clip without a new prepare
            // step.
            SetAudioState(AudioState.Playing);
            view?.Resume();
            audioSourceRef.UnPause();
            if (looper == null)
            {
                looper = Observable.EveryUpdate().Subscribe(Update);
            }
        }


        private void OnSoundStateChanged(AudioState state)
        {
            if ((isViewInit && view))
            {

                view.OnSoundStateChanged(state);
            }

        }

        public void ClosePanel(bool useTween = true)
        {
            view?.ClosePanel(useTween);
        }

        public override void ShowView()
        {
            base.ShowView();

            if (!view)
            {
                Debug.Log("view doesn't exist");
                return;
            }

            if (!view.gameObject.activeSelf)
            {
                view.gameObject.SetActive(true);
            }

            // The list is built once; later shows reuse the same items.
            if (!view.isListInit)
            {
                view.InitListView(mp3FileList);
            }
            // From here on, state changes are forwarded to this view.
            isViewInit = true;

            view.ShowView();
        }

        public void Update(long x)
        {
            var state = audioState.Value;
            // Stopped states skip every check, so a paused or finished source is not taken for a
            // track end.
            if (state == AudioState.Paused || state == AudioState.Idle || state == AudioState.Finished)
                return;

            // While waitTime is positive it counts down by frame time and no check runs.
            if (waitTime > 0)
            {
                waitTime -= Time.deltaTime;
                return;
            }

            // Preparing becomes Playing on the first frame the source plays; Playing becomes
            // Finished, and moves to the next track, once the source reports it is no longer
            // playing.
            if (state != AudioState.Playing)
            {
                if (audioSourceRef.isPlaying)
                {
                    OnPlayBegin();
                }
            }
            else
            {
                //playing
                if (!audioSourceRef.isPlaying)
                {
                    OnReachEnd();
                }
            }
        }

        private void OnReachEnd()
        {
            SetAudioState(AudioState.Finished);
            // Advancing wraps around, so the box plays the list in a loop.
            PlayNext();
        }

        private void SetAudioState(AudioState _state)
        {
            // Needs currentAudioDm to be set. The track's own state is kept equal to the global
            // one, so PlaySound can check whether that track is still Preparing.
            audioState.Value = _state;
            currentAudioDm.currState = _state;
        }

        private void OnPlayBegin()
        {
            SetAudioState(AudioState.Playing);
        }

        public void PlayNext()
        {
            // Example: with 5 tracks and fileIndex 4, index 5 wraps to 0.
            int index = fileIndex + 1;
            if (index >= mp3FileList.Count)
            {
                index = 0;
            }
            PlaySound(index);
        }

        public void PlayPrev()
        {
            // Example: fileIndex 0 wraps to Count - 1, the last track.
            int index = fileIndex - 1;
            if (index < 0)
            {
                index = mp3FileList.Count - 1;
            }
            PlaySound(index);
        }

        #region overrides 

        public override void Destroy()
        {
            base.Destroy();
            // The coroutine is stopped before its request is aborted, so it cannot resume and
            // touch a disposed request.
            if (prepareCoroutine != null)
            {
                Alc.ins.StopCoroutine(prepareCoroutine);
                prepareCoroutine = null;
            }
            if (bundleDownloader)
            {
                bundleDownloader.Destroy();
                bundleDownloader = null;
            }
            // Disposing audioState ends its subscription, so no later change reaches the view.
            audioState?.Dispose();

            if (currClipRequest != null)
            {
                if (!currClipRequest.isDone)
                {
                    currClipRequest.Abort();
                }
                currClipRequest.Dispose();
                currClipRequest = null;
            }

            if (looper != null)
            {
                looper.Dispose();
                looper = null;
            }

            // With the list dropped, InitMusicBox would read the XML again.
            currentAudioDm = null;
            mp3FileList = null;
            audioSourceRef = null;
        }

        public override void DestroyView(bool delay = true)
        {
            base.DestroyView(delay);
        }

        #endregion


        #region IAlcWindow
        public void ShowWindow()
        {
            this.ShowView();
        }
        public void HideWindow()
        {
            // Always closes with the tween.
            this.ClosePanel(true);            
        }


        #endregion

    }
}
