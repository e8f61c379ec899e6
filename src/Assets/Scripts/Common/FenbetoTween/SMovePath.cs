/*
 * MonoBehaviour exposing a camera reference, with empty Awake and Start.
 */
using UnityEngine;

namespace Assets.Scripts.Common.FenbetoTween
{
    public class SMovePath : MonoBehaviour
    {
        public Camera cam;

        void Awake()
        {

        }

        void Start()
        {

        }

    }
}
