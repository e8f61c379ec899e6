/*
 * Root of the location tree that NvRegionService loads: a country's Turkish, English and Uzbek
 * names and its cities.
 */
using System;
using System.Collections.Generic;

namespace Assets.Scripts.Mdl.PrayerTimes.Dm
{
    [Serializable]
    public class NvUlke
    {
        public bool HasIlceList;

        public string UlkeAdi;// "Türkiye"
        public string UlkeAdiEn;
        public string UlkeAdiUz;
        public string UlkeID;// 1

        public List<NvSehir> SehirList;
    }
}
