// Stand-in for UMP.AudioOutput (Universal Media Player): the base of audio output components; no sound is produced.
using UnityEngine;

namespace UMP
{
    public class AudioOutput : MonoBehaviour
    {
        public enum AudioChannels { Both, Left, Right }
    }
}
