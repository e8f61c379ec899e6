/*
 * Subclasses AudioOutput with empty lifecycle hooks; OnOutputData only logs a message for each
 * buffer it receives.
 */
using UnityEngine;


namespace UMP
{
    public class UMPAudioOutput : AudioOutput
    {
        void Awake()
        {
        }

        void OnDestroy()
        {
        }

        void OnOutputData(float[] data, AudioOutput.AudioChannels channels)
        {
            Debug.Log("Handle audio output data");
        }
    }
}
