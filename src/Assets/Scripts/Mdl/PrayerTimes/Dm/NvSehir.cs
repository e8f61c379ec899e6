/*
 * One city in a country's location tree, as read by JsonUtility: Turkish and English names, a
 * string SehirID matched against the cookie's selection, and its districts.
 */
using System;
using System.Collections.Generic;

namespace Assets.Scripts.Mdl.PrayerTimes.Dm
{
    /// <summary>
    /// {"SehirAdi":"Namangan","SehirAdiEn":"Namangan","SehirID":538,"IlceList":
    /// [{"IlceAdi":"Merkez","IlceAdiEn":"Merkez","IlceID":1030,"lng":"71.6830448","lat":"41.0069757"}
    /// </summary>
    [Serializable]
    public class NvSehir 
    {
        public string SehirAdi;
        public string SehirAdiEn;

        public string SehirID;
        public List<NvIlce> IlceList;
        public string lng;
        public string lat;
    }
}
