/*
 * Spawns particle effects by prefab name as children of this layer, optionally at the pointer
 * position, and plays a timed firework show. A prefab is matched by its GameObject name, cloned
 * under this transform and activated. DestroyAll kills the latest firework sequence and then stops
 * and destroys each child particle system it finds. PlayFireworkEffect creates its own sound
 * player on first use and queues eight bursts at random viewport positions, separated by random
 * gaps.
 */
using System.Linq;
using DG.Tweening;
using UnityEngine;
using Assets.Scripts.Mdl.Media.Sound;

namespace Assets.Scripts.Games.Common.GameComps.GameParticle
    {
    public class FenbetoParticleLayer : MonoBehaviour
    {
        public GameObject[] prefabs;

        public Camera cam;

        GmEffectPlayer sfx;

        Sequence timeSequence;

        void Awake()
        {
        }

        public ParticleSystem CreateInstance(string particleName)
        {
            // SingleOrDefault returns null when no prefab has the name and throws when more than
            // one does.
            var prefab = prefabs.SingleOrDefault(x => x.name == particleName);

            // Passing false keeps the prefab's local transform relative to this layer rather than
            // its world position.
            var ps = Instantiate(prefab, transform, false);
            ps.name = "clone_" + particleName;
            var particleSystem = ps.GetComponent<ParticleSystem>();
            particleSystem.gameObject.SetActive(true);
            return particleSystem;
        }

        public ParticleSystem CreateInstanceOnTouchPoint(string particleName)
        {
            var particleSystem = CreateInstance(particleName);

            var screenPoint = Input.mousePosition;
            // The z value is taken from this layer's depth in front of the camera.
            screenPoint.z = cam.WorldToScreenPoint(transform.position).z;
            // ScreenToWorldPoint needs that depth in z; with a z of 0 a perspective camera would
            // return a point at its own position.
            var worldPoint = cam.ScreenToWorldPoint(screenPoint);
            particleSystem.transform.position = worldPoint;

            return particleSystem;
        }

        public void DestroyAll()
        {
            if (timeSequence!=null)
            {
                timeSequence.Kill();
                timeSequence = null;
            }
            // Only particle systems on active objects are found, because GetComponentsInChildren
            // skips inactive ones by default.
            var clone = GetComponentsInChildren<ParticleSystem>().ToList();
            if (clone!=null)
            {
                clone.ForEach(x =>
                {
                    if (x.isPlaying)
                    {
                        x.Stop();
                    }
                    Destroy(x.gameObject);
                });
                clone = null;
            }
            
        }

        public void PlayFireworkEffect(string effectName="firework")
        {
            // Created on the first call and kept for later shows.
            if (!sfx)
            {
                sfx = GmEffectPlayer.CreateInstance(transform);
                sfx.playOnaShotFlag = true;
            }


            // Bursts land in the viewport box x 0.1 to 0.9 and y 0.5 to 0.9, which is the upper
            // part of the screen, clear of the side edges.
            var totalCount = 8;
            var leftBarX = 0.1f;
            var rightBarX = 0.9f;

            var bottomBarY = 0.5f;
            var topBarY = 0.9f;

            var sequence = DOTween.Sequence();
            // Only the latest sequence is kept here for DestroyAll to kill.
            timeSequence = sequence;
            for (var i = 0; i < totalCount; i++)
            {
                // Copied on each iteration because a for loop variable is shared, so a captured i
                // would read 8 in every callback.
                var index = i;
                var generatedViewportX = Random.Range(leftBarX, rightBarX);
                var generatedViewportY = Random.Range(bottomBarY, topBarY);

                var pos = cam.ViewportToWorldPoint(new Vector3(generatedViewportX, generatedViewportY, 0f));

                // Each gap is 0.5 to 0.9 s, so the eight bursts take between 4 and 7.2 s in total.
                var tick = Random.Range(0.5f, 0.9f);
                sequence.AppendInterval(tick);
                sequence.AppendCallback(
                    () =>
                    {
                        // A launch sound plays on bursts 0, 3 and 6, through the shared
                        // GmEffectPlayer.ins rather than this layer's own player.
                        if (index % 3 == 0)
                        {
                            GmEffectPlayer.ins.Play("firework_rocket_launch");
                        }

                        var effect = CreateInstance(effectName);

                        effect.transform.position = pos;
                        effect.Play();
                        sfx.Play("firework_distant_explosion");
                    }
                );
            }
        }
    }
}
