using System;

namespace Assets.Scripts.Mdl.PrayerTimes.Dm
{
    /// <summary>
    /// One prayer time of a day: which one it is, the moment it begins and where it stands against
    /// the clock (passed, the one being counted down to, or still waiting).
    /// </summary>
    public class VakitDm
    {
        public VakitType vakitType;
        public DateTime time;
        public VakitState state;
    }
}
