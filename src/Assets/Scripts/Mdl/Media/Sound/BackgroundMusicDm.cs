/*
 * Plays background music from a playlist of entries that hold a clip, or a file name to be loaded
 * from an asset bundle, plus a start delay. A list can come from the inspector (started in
 * RaiseOnStart), from PlayBgMusic, from a bundle's file list via InitPlayer, or from one remote
 * MP3 that is downloaded, cached on disk and appended. Update drives everything. A positive
 * waitTime counts down and then plays the current entry. After that, Update watches
 * AudioSource.isPlaying for start and end edges, and the end edge advances to the next entry.
 * Awake must run first because it creates the AudioSource that Play and Update use.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Networking;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Assets.Scripts.Common.CommonComps.MiscComps;
using UniRx;
using App.EvneMex;
using App.Dm;
using Common.Extensions;
using UniRx.Triggers;


namespace Assets.Scripts.Mdl.Media.Sound
{
    [Serializable]
    public class BackgroundMusicDm
    {
        public AudioClip clip;
        public string path;
        public float delay;
        public string fileName;
    }


    public class BackgroundMusicPlayer : SmObservableTriggerBase
    {
        protected AudioSource _audio;
        public float volume = 0.34f;
        protected bool playerActive;
        public List<BackgroundMusicDm> playList;
        public bool randomize;
        private BackgroundMusicDm currDm;
        private int currIndex;
        private float waitTime;
        private BundleResDm bundle;
        
        
        public static BackgroundMusicPlayer CreateInstance()
        {
            var collObj = new GameObject("background_player");
            var _player = collObj.AddComponent<BackgroundMusicPlayer>();
            return _player;
        }

        /// <summary>
        /// The cache path reuses the last three folder segments before the file name. For example,
        /// ".../a/b/c/song.mp3" maps to persistentDataPath/a/b/c/ plus the name RallarexFileInfo
        /// reports. The URL therefore needs at least four '/'-separated parts.
        /// </summary>
        public static BackgroundMusicPlayer CreateInstance(string remoteSoundUrl)
        {
            var collObj = new GameObject("background_player");
            var _player = collObj.AddComponent<BackgroundMusicPlayer>();
            
            
            var info = new RallarexFileInfo(remoteSoundUrl);
            var arr = remoteSoundUrl.Split('/');
            var idx = arr.Count() - 1;
            string discPath = Path.Combine(Application.persistentDataPath, arr[idx-3], arr[idx-2], arr[idx-1], info.fullName);
            
            // Playback is started from the completion handler of the Start observable, so the
            // download coroutine runs only after this component has started.
            _player.StartAsObservable().Subscribe(x => { }, () =>
            {
                _player.PlayRemoteSound(remoteSoundUrl, discPath);
            });
            
            return _player;
        }

        public void PlayRemoteSound(string remotePath, string localPath)
        {
            StartCoroutine(PrepareClip(remotePath, localPath));
        }

        private IEnumerator PrepareClip(string remotePath, string localPath)
        {
            var loadPath = localPath;
            var existOnDisc = File.Exists(localPath);
            if (!existOnDisc)
            {
                loadPath = remotePath;
            }
            else
            {
                loadPath = new Uri(localPath).AbsoluteUri;
            }
            using (var www = UnityWebRequestMultimedia.GetAudioClip(loadPath, AudioType.MPEG))
            {
                yield return www.SendWebRequest();
 
                // On a network or HTTP error, only the path and the error are logged, and nothing
                // is added to the playlist.
                if (www.isNetworkError || www.isHttpError)
                {
                    Debug.Log(loadPath ?? "");
                    Debug.Log(www.error);
                }
                else
                {
                    var clip = DownloadHandlerAudioClip.GetContent(www);
                    if (!existOnDisc)
                    {
                        var res = www.downloadHandler.data;
                        var info = new RallarexFileInfo(localPath);
                        if (!Directory.Exists(info.dirPath))
                        {
                            Directory.CreateDirectory(info.dirPath);
                        }

                        File.WriteAllBytes(localPath, res);
                    }

                    // Waits frame by frame until the clip's audio data has finished loading before
                    // it is handed to the player.
                    while (clip.loadState == AudioDataLoadState.Loading)
                    {
                        yield return null;
                    }
                    
                    if (clip.loadState == AudioDataLoadState.Failed)
                    {
                        Debug.Log("sound load fail");
                    }

                    PlayBgMusic(clip); 
                }
            }
        }

        protected override void RaiseOnStart()
        {
            // An inspector-filled playlist starts on its own; an empty or null list leaves the
            // player idle until a PlayBgMusic or InitPlayer call.
            if (playList != null && playList.Count > 0)
            {
                BeginPlayOnList();
            }
            
        }

        protected override void RaiseOnAwake()
        {
            _audio = gameObject.AddComponent<AudioSource>();
            playerActive = false;
            _audio.volume = volume;
        }

        /// <summary>
        /// Appends the clip as a new entry and makes it current. The tiny non-zero wait makes
        /// Update take its countdown branch on the next frame and play the clip; a wait of exactly
        /// 0 would skip that branch and never start it.
        /// </summary>
        public void PlayBgMusic(AudioClip clip, float delayTime = 0)
        {
            if (playList == null)
            {
                playList = new List<BackgroundMusicDm>();
            }
            AddListItem(clip, delayTime);
            currIndex = playList.Count - 1;
            currDm = playList[currIndex];
            waitTime = currDm.delay == 0 ? 0.0001f : currDm.delay;

        }

        private void BeginPlayOnList()
        {
            // Starting at -1 means the sequential increment in PlayNextItem lands on index 0.
            currIndex = -1;
            PlayNextItem();
        }

        /// <summary>
        /// Needs a non-empty playList. Random mode picks any index, which may repeat the current
        /// track. Sequential mode wraps around: with 3 entries, index 2 moves to 0. A zero delay
        /// becomes 0.0001 so that Update still plays the entry on the next frame.
        /// </summary>
        public void PlayNextItem()
        {
            if (randomize)
            {
                var rd = new System.Random();
                currIndex = rd.Next(playList.Count());
            }
            else
            {
                currIndex++;
                if (currIndex >= playList.Count)
                {
                    currIndex = 0;
                }
            }
            currDm = playList[currIndex];
            waitTime = currDm.delay;
            if (waitTime == 0)
            {
                waitTime = 0.0001f;
            }
        }

        private void AddListItem(AudioClip clip, float delayTime)
        {
            var model = new BackgroundMusicDm();
            model.clip = clip;
            model.delay = delayTime;
            playList.Add(model);
        }

        public void Play(BackgroundMusicDm itemModel)
        {
            var clip = itemModel.clip;
            // Entries built by InitPlayer carry only a file name, so their clip is loaded from the
            // bundle when it is played.
            if (clip == null && bundle != null)
            {
                clip = bundle.LoadAsset<AudioClip>(itemModel.fileName);
            }
            Play(clip);
        }

        public void Play(AudioClip clip)
        {
            _audio.clip = clip;
            // Volume is applied again on every play, so a changed volume field takes effect from
            // the next track.
            _audio.volume = volume;
            _audio.Play();
        }
        private void OnPlayBegin()
        {
            Debug.Log(" _____________________________________________________ player begin olayı ");
        }

        private void OnPlayEnd()
        {
            // Clearing the flag before advancing lets Update detect the next track's start edge
            // again.
            playerActive = false;
            Debug.Log(" _____________________________________________________ player end olayı ");
            PlayNextItem();
        }

        // Update is called once per frame
        void Update()
        {
            // While a delay is pending, begin/end detection is skipped; when the countdown crosses
            // zero the current entry is played, and the edge checks resume on the following frame.
            if (waitTime > 0)
            {
                waitTime -= Time.deltaTime;
                if(waitTime <= 0)
                {
                    Play(currDm); 
                }
                return;
            }

            if (!playerActive && _audio.isPlaying)
            {
                playerActive = true;
                OnPlayBegin();
            }
            
            // An end is detected as soon as isPlaying turns false after being true, and that moves
            // the list on to the next entry.
            if (playerActive && !_audio.isPlaying)
            {
                OnPlayEnd();
            }
        }
        
        public void PlayBgMusic(List<BackgroundMusicDm> bgList)
        {
            playList = bgList;
            BeginPlayOnList();
        }

        public bool IsReady()
        {
            return true;
        }
        
        public float progress()
        {
            return 1;
        }

        /// <summary>
        /// Builds one zero-delay entry per bundle file and keeps the bundle, so Play can load each
        /// clip by name when its turn comes.
        /// </summary>
        public void InitPlayer(BundleResDm bundle)
        {
            var list = new List<BackgroundMusicDm>();
            this.bundle = bundle;
            bundle.InitFileList();
            foreach (var item in bundle.fileList)
            {
                var trackModel = new BackgroundMusicDm();
                trackModel.fileName = item.Name;
                trackModel.delay = 0f;
                trackModel.path = item.Path;
                list.Add(trackModel);
            }

            PlayBgMusic(list);
        }

        protected override void RaiseOnCompletedOnDestroy()
        {
            
        }
    }
}
