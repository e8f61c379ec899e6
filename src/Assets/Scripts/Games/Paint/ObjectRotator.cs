/*
 * Spins the object about its own Y axis at rotateSpeed degrees per second.
 */
using UnityEngine;

namespace Assets.Scripts.Games.Paint
{
    public class ObjectRotator : MonoBehaviour
    {
        public float rotateSpeed = 10f;
        void Update()
        {
            transform.Rotate(0, rotateSpeed * Time.deltaTime, 0);
        }
    }
}
