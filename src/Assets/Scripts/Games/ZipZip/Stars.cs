/*
 * Tags a collectible or hazard with a StarType; GetPoint returns 10 for the five coloured types
 * and 1 for every other type.
 */
using UnityEngine;

namespace Assets.Scripts.Games.ZipZip
{
    public class Stars : MonoBehaviour
    {
        

        [HideInInspector]
        
        private GameObject nextLevelPanel; 


        public StarType type;

        public int GetPoint()
        {
            if(type == StarType.Blue || type == StarType.Orange || type == StarType.Green || type == StarType.Pink || type == StarType.Yellow)
            {
                return 10;
            }
            return 1;
        }

        /// <summary>
        /// Unity stores serialized enum fields as numbers, so reordering these values would change
        /// the type set on existing prefabs.
        /// </summary>
        public enum StarType
        {
            None, Big, Blue, Orange, Green, Pink, Yellow, Enemy, PlayerBody
        };

    }
}
