/*
 * Copies the inspector's sorting order and sorting layer name onto the attached Renderer once, in
 * Awake.
 */
using UnityEngine;

namespace Assets.Scripts.Games.Paint
{
    public class SetSortingOrderAndLayer : MonoBehaviour
    {
        public string layerName = "Default";
        void Awake()
        {
            GetComponent<Renderer>().sortingOrder = sortingOrder;
            GetComponent<Renderer>().sortingLayerName = layerName;
        }
        public int sortingOrder;
    }
}
