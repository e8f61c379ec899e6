/*
 * A named start and end time within its parent cluster's audio file; fileName reads through
 * parent.
 */
using System;

namespace Lms.Elifba.EbSound
{
    [System.Serializable]
    public class EbSoundFragment
    {
        public string refName;
        public float startTime;
        public float endTime;

        public string fileName
        {
            get { return parent.fileName; }
        }

        public EbSoundClusterDm parent;

        /// <summary>
        /// Destroys the whole cluster, which unlinks every sibling fragment too.
        /// </summary>
        public void Destroy()
        {
            if (parent != null)
            {
                parent.Destroy();
            }
        }
    }
}
