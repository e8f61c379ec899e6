/*
 * Holds a brick's score value and remaining hits; BreakBrick removes one hit and swaps the sprite,
 * to the advanced one while more than one hit remains and to the plain one at the last.
 */
using UnityEngine;

namespace Assets.Scripts.Games.BrickBreaker
{
    public class BrickScript : MonoBehaviour
    {
        public int points;
        public int hitsToBreak;
        public Sprite hitSprite;
        public Sprite hitSpriteAdvanced;

        public void BreakBrick()
        {
            hitsToBreak--;
            if (hitsToBreak > 1)
            {
                GetComponent<SpriteRenderer>().sprite = hitSpriteAdvanced;
                return;
            }

            GetComponent<SpriteRenderer>().sprite = hitSprite;
        }
    }
}
