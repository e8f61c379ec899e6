/*
 * Cycles a color over time through ColorCycleItem entries. Start lays the items end to end on one
 * timeline. Update advances currTime and lets the current item set the color and hand over to the
 * next item.
 */
using UnityEngine;

namespace Assets.Scripts.Common.CommonComps.ColoringComps
{
    public class ColorCyclerComp : MonoBehaviour
    {
        public Color currentColor;
        public float currTime;

        public ColorCycleItem[] items;

        private int _currentIndex;
        public ColorCycleItem _currItem;

        public bool allowPlay = true;


        // Start is called before the first frame update
        private void Start()
        {
            _currentIndex = 0;
            // Start reads items[0] directly, so at least one item is required.
            _currItem = items[0];
            CheckRanges();
        }

        void CheckRanges()
        {
            var si = 0;
            var currTime = 0f;
            foreach (var a in items)
            {
                ColorCycleItem nextItem = null;
                if (si < items.Length - 1)
                    nextItem = items[si + 1];


                // Each item starts at the sum of the earlier timeLengths; for example, lengths 5,
                // 5, 5 give starts 0, 5 and 10. The last item gets no next item.
                a.InitDm(currTime, this, nextItem);

                currTime += a.timeLength;
                si++;
            }
        }

        private void Update()
        {
            if (!allowPlay)

                return;

            currTime += Time.deltaTime;
            _currItem.CheckTime(currTime);
        }

        public void Progress(float ratio) // 0.0 - 1.0
        {
        }

        internal void OnItemChanged(ColorCycleItem nextItem)
        {
            _currItem = nextItem;
        }

        public virtual void SetColor(Color res)
        {
            currentColor = res;
        }
    }
}
