using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace UMP
{
    /// <summary>
    /// Helper on the canvas a video is shown on. SetCamera hands the scene camera to the canvas
    /// (a page prefab loaded from a bundle cannot hold it), and every added player reports its
    /// video size when prepared, which sets the aspect ratio of the video area so the picture is
    /// not stretched. ClearMediaPlayer drops the players before they are released.
    /// </summary>
    public class ARVideoCanvasHelper : MonoBehaviour
    {
        public Canvas videoCanvas;
        public AspectRatioFitter aspectFitter;

        private readonly List<UniversalMediaPlayer> players = new List<UniversalMediaPlayer>();

        public void SetCamera(Camera cam)
        {
            if (videoCanvas == null)
            {
                videoCanvas = GetComponentInParent<Canvas>();
            }

            if (videoCanvas != null)
            {
                videoCanvas.worldCamera = cam;
            }
        }

        public void AddMediaPlayer(UniversalMediaPlayer player)
        {
            if (player == null || players.Contains(player))
                return;

            players.Add(player);
            player.EventManager.PlayerPreparedListener += OnPlayerPrepared;

            // A player that is already prepared will not report again until its next media.
            if (player.IsReady)
            {
                OnPlayerPrepared(player.VideoWidth, player.VideoHeight);
            }
        }

        public void ClearMediaPlayer()
        {
            foreach (var player in players)
            {
                if (player != null)
                {
                    player.EventManager.PlayerPreparedListener -= OnPlayerPrepared;
                }
            }
            players.Clear();
        }

        void OnPlayerPrepared(int width, int height)
        {
            if (aspectFitter == null || width <= 0 || height <= 0)
                return;

            aspectFitter.aspectRatio = (float)width / height;
        }

        void OnDestroy()
        {
            ClearMediaPlayer();
        }
    }
}
