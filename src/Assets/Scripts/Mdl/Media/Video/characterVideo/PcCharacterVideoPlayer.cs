/*
 * Prepares test2.webm from the streaming assets folder with Unity's VideoPlayer as soon as the
 * component starts, then shows and plays it.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;
using Object = System.Object;

namespace Assets.Scripts.Mdl.Media.Video.characterVideo
{
    public class PcCharacterVideoPlayer : MonoBehaviour
    {
        public VideoPlayer player;
        public AudioSource audioSource;
        public RawImage rawImage;
        public Camera targetCam;
        public SpriteRenderer spriteRenderer;

        private void Awake()
        {
        }

        void Start()
        {
            StartCoroutine(PlayVideo());
        }

        IEnumerator PlayVideo()
        {
            player.targetCamera = targetCam;
            player.url = Application.streamingAssetsPath + "/test2.webm";
            player.Prepare();


            WaitForSeconds waitTime = new WaitForSeconds(1);
            // Polls once per second, so playback can start up to a second after preparation
            // finishes; if preparation never completes, the loop keeps waiting.
            while (!player.isPrepared)
            {
                yield return waitTime;
            }

            var clip = player.clip;
            rawImage.texture = player.texture;
            player.Play();
        }
    }
}
