/*
 * Arguments for playing one effect: volume, a float loop value, file name and clip.
 */
using UnityEngine;
namespace Assets.Scripts.Mdl.Media.Sound {
    public struct GmEffectPlayParams {
        public float volume;
        public float loop;
        public string fileName;
        public AudioClip clip;
    }
}
