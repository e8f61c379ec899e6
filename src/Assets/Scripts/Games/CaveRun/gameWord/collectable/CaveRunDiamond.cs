/*
 * Spins the object about its y axis at 22 degrees per second, reading local Euler angles and
 * writing the world rotation.
 */
using DG.Tweening;
using UnityEngine;

namespace Assets.Scripts.Games.CaveRun.gameWord.collectable
{
    public class CaveRunDiamond : MonoBehaviour
    {
        void Start()
        {

        }

        void Update()
        {
            var r = transform.localRotation.eulerAngles;
            var x = r.y;
            x += Time.deltaTime * 22f;
            r.y = x;
            transform.rotation = Quaternion.Euler(r);
        }

        public SpriteRenderer image;

    }
}
