/*
 * Moves the hero toward the mouse, or toward the first touch, every frame while the game is
 * playing. The target is clamped to the camera's view, then approached with Lerp. The hero flips
 * horizontally to face the target. While the target is far away horizontally, a bubble sound
 * sometimes plays. InitFollower supplies that sound, and Restart takes the speed from the current
 * level.
 */
using Assets.Scripts.Games.HamHam.gameModel;
using Assets.Scripts.Games.HamHam;
using UnityEngine;
using System;
using Assets.Scripts.Games.Common.GameModel;

namespace Assets.Scripts.Games.HamHam.hero
{
    public class HamHamMouseFollower : MonoBehaviour
    {
        public float speed = 10;
        public Camera cam;
        public ParticleSystem bubbleParticle;
        float scaleX = 1;
        Vector3 screenSize;
        AudioSource moveSound;
        bool useMouse = false;

        void Start()
        {
            // This is the top-right corner of the view in world space; the clamps below use ±
            // these values, so the bounds are symmetric around the world origin.
            screenSize = cam.ViewportToWorldPoint(Vector3.one);
            // Input mode is chosen once; with no mouse and no touch, the hero stays still.
            useMouse = Input.mousePresent;
        }

        void Update()
        {
            Vector3 mousePos = Vector3.zero;

            if (!HamHamPlayScene.ins || !HamHamPlayScene.ins.isPlaying)
                return;

            if (useMouse)
            {
                mousePos = Input.mousePosition;

            }
            else if (Input.touchCount > 0)
            {
                mousePos = Input.touches[0].position;
            }
            else
            {
                return;
            }

            var posInWorld = cam.ScreenToWorldPoint(mousePos);

            if (posInWorld.x < -screenSize.x)
            {
                posInWorld.x = -screenSize.x;
            }
            else if (posInWorld.x > screenSize.x)
            {
                posInWorld.x = screenSize.x;
            }

            if (posInWorld.y < -screenSize.y)
            {
                posInWorld.y = -screenSize.y;
            }
            else if (posInWorld.y > screenSize.y)
            {
                posInWorld.y = screenSize.y;
            }


            // When the target is more than 1 unit away horizontally and the sound is idle,
            // Range(0, 4) returns 0 to 3, so there is a 1-in-4 chance per frame to play it.
            if (Math.Abs(posInWorld.x - transform.position.x) > 1)
            {
                if (moveSound && moveSound.isPlaying == false)
                {
                    if (UnityEngine.Random.Range(0, 4) == 0)
                    {
                        moveSound.Play();
                    }
                }
            }
            // For example, at speed 10 and 60 fps the factor is about 0.17, so the hero covers
            // about a sixth of the remaining distance each frame; factors above 1 are clamped by
            // Lerp.
            var newPos = Vector3.Lerp(transform.position, posInWorld, Time.deltaTime * speed);
            transform.position = newPos;

            var diff = posInWorld - transform.position;

            // The scale is −1 when the target is to the right and +1 when it is to the left;
            // localScale is written only when that sign changes.
            if (diff.x != 0)
            {
                float newScale = -diff.x / Math.Abs(diff.x);
                if (scaleX != newScale)
                {
                    scaleX = newScale;
                    transform.localScale = new Vector3(scaleX, 1, 1);
                }
            }
        }

        public void InitFollower()
        {
            // Until this runs, moveSound is null, and the check in Update skips the sound.
            moveSound = HamHamPlayScene.ins.hhSfx.CreateSingelClipSource("fish_hero_bubbles");

            // A muted source stays at 0; any other volume is set to 0.8.
            if(moveSound.volume!=0)
                moveSound.volume = 0.8f;
        }

        public void Restart()
        {
            // The speed comes from the level's speedScale, which the parser defaults to 10.
            speed = GameBaseDm<HamHamDm, HamHamStageDm>.currentDm.currentLevel.speedScale;
        }
    }
}
