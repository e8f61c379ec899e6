/*
 * Tracks one page's share of lesson progress. The page's own chunk array gives its current
 * progress, while SetPrevProgress measures how much of its slice in the shared array was already
 * filled.
 */
using Assets.Scripts.Common.Extensions;

namespace Lms.Elifba.DmHelpers
{
    public class EbRewardPageEntity
    {
        public int startIndex;
        public int length;
        public int[] chunks;
        public float prevProgress;
        public void CreateChunks(int len)
        {
            chunks = new int[len];
            for (int i = 0; i < len; i++)
            {
                chunks[i] = 0;
            }
        }

        /// <summary>
        /// Indexes outside the array are ignored.
        /// </summary>
        public void OnChunkCompleted(int index)
        {
            if (chunks.Length > index&&index>-1)
            {
                chunks[index] = 1;
            }
        }

        /// <summary>
        /// Fraction of chunks set to 1, or 0 before CreateChunks has run.
        /// </summary>
        public float GetProgress()
        {
            if (chunks == null)
            {
                return 0;
            }
            return GetCompletedCount() / (float) chunks.Length;
        }

        public int GetCompletedCount()
        {
            return chunks.GetItemCount(1);
        }

        /// <summary>
        /// Leaves prevProgress unchanged when the slice runs past the array. Example: start 3,
        /// length 3 and entries 1, 1, 0 give 2/3.
        /// </summary>
        public void SetPrevProgress(int[] definedChunks)
        {
            var totalLen = startIndex + length;
            var completedLen = 0;
            if (totalLen > definedChunks.Length)
            {
                return;
            }

            for (int i = startIndex; i < totalLen; i++)
            {
                if (definedChunks[i] == 1)
                {
                    completedLen++;
                }
            }

            prevProgress = completedLen / (float)length;
        }
    }
}
