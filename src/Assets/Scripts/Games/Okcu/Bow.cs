/*
 * Positions the bow near the bottom-left of the camera view and gives it an arrow as a child.
 * While that arrow is unshot, the bow rotates to point away from the pointer, clamped between 0°
 * and 60°. PutNewArrow creates an arrow only when none is held; a destroyed arrow reads as missing
 * to Unity's null check, so a later call can create a new one.
 */
using UnityEngine;

namespace Assets.Scripts.Games.Okcu
{
    public class Bow : MonoBehaviour
    {
        [SerializeField] private GameObject arrowPrefab;
        public Arrow currentArrow;
        public bool readyToShoot = false;
        [SerializeField] private float currentAttackTiming;
        [SerializeField] private float defaultAttackTiming;

        void Awake()
        {
            MoveToLeftBottomEdgeOfScreen();
        }

        void Start()
        {
            PutNewArrow();
        }

        void MoveToLeftBottomEdgeOfScreen()
        {
            // Create an Vector3 with the Z position of the object that is to be positioned
            float zDepth = transform.position.z - Camera.main.transform.position.z;
            //Compute the bottom-left corner of the viewport at the correct depth
            Vector3 rayCentre = Camera.main.ViewportToWorldPoint(new Vector3(0f, 0f, zDepth));
            // Inset 2 units up and right from the bottom-left corner, with z set to 0.
            transform.position = new Vector3(rayCentre.x+2f, rayCentre.y+2f, 0f);
        }

        void OnDrawGizmos()
        {
        }

        public void PutNewArrow()
        {
            if (!currentArrow)
            {
                Arrow newArrow = Instantiate(arrowPrefab, transform).GetComponent<Arrow>();
                Debug.Log("bowZeroTensionPos " + newArrow.bowZeroTensionPos.position);
                Debug.Log("arrowStartPosition " + newArrow.arrowStartPosition.position);
                // Arrow.Awake runs during Instantiate, so its looked-up transforms are ready here.
                Vector3 bowTensionVector = newArrow.bowZeroTensionPos.position - newArrow.arrowStartPosition.position;
                // Pushes the arrow forward along its local x by the rest-to-nock distance, so it
                // starts at the zero-tension point.
                newArrow.transform.Translate(bowTensionVector.magnitude, 0f, 0f);
                currentArrow = newArrow;
            }
        }

        void Update()
        {
            if (!OkcuGameManager.Instance || OkcuGameManager.Instance.gameOver) return;
            if (currentArrow && !currentArrow.isShooted)
            {
                Vector3 screenPoint = Camera.main.WorldToScreenPoint(transform.position);
                Vector3 v2 = Input.mousePosition - screenPoint;
                // Negating the offset aims opposite the pointer, as when pulling back; pointer
                // below-left at (-1,-1) gives 45°.
                float rotationZ = Mathf.Atan2(-v2.y, -v2.x) * Mathf.Rad2Deg;
                rotationZ = Mathf.Clamp(rotationZ, 0f, 60f);

                transform.rotation = Quaternion.AngleAxis(rotationZ, Vector3.forward);
            }

        }



    }
}
