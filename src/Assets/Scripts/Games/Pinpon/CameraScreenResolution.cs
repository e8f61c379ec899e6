/*
 * Keeps the orthographic camera's visible width fixed across aspect ratios. Each frame it
 * recomputes orthographicSize from values captured at Start and offsets the camera position by
 * adapPosition.
 */
using UnityEngine;

namespace Assets.Scripts.Games.Pinpon
{
    public class CameraScreenResolution : MonoBehaviour
    {
        private Vector3 CameraPos;

        [Range(-1f, 1f)] public int adapPosition;
        private float defaulHeight;

        private float defaulWidth;

        public bool maintainWith = true;

        private void Start()
        {
            CameraPos = Camera.main.transform.position;
            defaulWidth = Camera.main.orthographicSize * Camera.main.aspect;
            defaulHeight = Camera.main.orthographicSize;
        }

        private void Update()
        {
            if (maintainWith)
            {
                // For example, size 5 at 16:9 gives a half-width of 8.89; at 4:3 the size becomes
                // 6.67, and with adapPosition 1 the camera y becomes 5 - 6.67 = -1.67.
                Camera.main.orthographicSize = defaulWidth / Camera.main.aspect;
                Camera.main.transform.position = new Vector3(CameraPos.x,
                    adapPosition * (defaulHeight - Camera.main.orthographicSize), CameraPos.z);
                return;
            }

            Camera.main.transform.position = new Vector3(
                adapPosition * (defaulHeight - Camera.main.orthographicSize * Camera.main.aspect), CameraPos.y,
                CameraPos.z);
        }
    }
}
