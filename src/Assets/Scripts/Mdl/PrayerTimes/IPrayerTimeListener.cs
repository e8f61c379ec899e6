/*
 * Prayer time callbacks: TimeSpan ticks and near warnings per VakitType, arrival notices,
 * old-to-new slot changes, and day changes.
 */
using Assets.Scripts.Mdl.PrayerTimes.Dm;
using System;

namespace Assets.Scripts.Mdl.PrayerTimes {
    public interface IPrayerTimeListener
    {
        void TickRemaining(VakitType vakitType, TimeSpan deltaTime);
        void NotifyForTimeNear(VakitType vakitType,TimeSpan deltaTime);
        void NotfyForTimeCome(VakitType vakitType);
        void OnVakitTypeChange(VakitType oldVakit, VakitType newVakit);
        void OnDayChanged();
    }
}
