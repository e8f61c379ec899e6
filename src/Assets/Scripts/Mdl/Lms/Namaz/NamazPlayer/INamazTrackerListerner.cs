/*
 * Notified when playback moves to a new timeline node, together with its content part.
 */
using Assets.Scripts.Mdl.Lms.Namaz.NamazModel.Entities;

namespace Assets.Scripts.Mdl.Lms.Namaz.NamazPlayer {
    interface INamazTrackerListerner {
        void OnCueNodeChanged(NhTimelineNode node, NhContentPartVm contentPart);
    }
}
