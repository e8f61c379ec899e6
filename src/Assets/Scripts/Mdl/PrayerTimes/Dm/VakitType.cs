/*
 * Serializable list of six daily time slots, Imsak through Yatsi, numbered from zero.
 */
namespace Assets.Scripts.Mdl.PrayerTimes.Dm {
    [System.Serializable]
    public enum VakitType
    {
        Imsak,Sabah,Ogle,Ikindi,Aksam,Yatsi
    }
}
