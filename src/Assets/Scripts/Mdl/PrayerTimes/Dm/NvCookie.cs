/*
 * Defines the saved user settings for the prayer-times module: the selected country, city and
 * district ids, plus adhan and reminder options for each prayer keyed by VakitType.
 * NvCookieHelper.CreateDefault builds the first-run values. NvIlce carries district data whose
 * IlceID other code matches and whose coordinates it parses.
 */
using System;
using System.Collections.Generic;
using App.Dm;

namespace Assets.Scripts.Mdl.PrayerTimes.Dm
{
    public static class VakitTypeExtensions
    {
        public static string GetVakitName(this VakitType target)
        {
            // The lower-cased enum name is the localization key; for example, VakitType.Ogle looks
            // up "ogle".
            var key = target.ToString().ToLowerInvariant();
            return LangDm.ins.Lcl(key, null);
        }
    }

    [Serializable]
    public class NvCookie
    {
        /// <summary>
        /// These ids are ints, while NvSehir.SehirID and NvIlce.IlceID are strings, so lookups
        /// compare against ToString() of these values.
        /// </summary>
        public int selectedUlkeId;
        public int selectedSehirId;
        public int selectedIlceId;
        public Dictionary<VakitType, VakitCookieEntity> vakitInfo;
        public NvCookie()
        {
            
        }
    }

    [Serializable]
    public class VakitCookieEntity
    {
        public string ezanName;
        public bool ezanOku;
        public bool ezanDuaOku;
        public bool notifyBeforeEzan;
        public int notifyBeforeEzanTime;

        public VakitCookieEntity()
        {
        }
    }

    public class NvCookieHelper
    {
        public const string NAME = "NvCookie";

        public static NvCookie CreateDefault()
        {
            // Every entry gets notifyBeforeEzanTime = 20 * 60 = 1200.
            int minutes = 20 * 60;

            // The defaults select country 131 (NvConstants.ULKE_ID_UZBEKISTAN), city 791 and
            // district 27. Only Ogle starts with the adhan and reminder on, and Imsak has no adhan
            // name.
            var nvCookie = new NvCookie()
            {
                selectedUlkeId = NvConstants.ULKE_ID_UZBEKISTAN,
                selectedSehirId = 791,
                selectedIlceId = 27,
                vakitInfo = new Dictionary<VakitType, VakitCookieEntity>()
            };

            nvCookie.vakitInfo[VakitType.Imsak] = new VakitCookieEntity() { ezanOku = false, notifyBeforeEzan = false, ezanName = null, notifyBeforeEzanTime = minutes };
            
            nvCookie.vakitInfo[VakitType.Sabah] = new VakitCookieEntity() { ezanOku = false, notifyBeforeEzan = false, ezanName = "ALC31_4_1", notifyBeforeEzanTime = minutes };
            
            nvCookie.vakitInfo[VakitType.Ogle] = new VakitCookieEntity() { ezanOku = true, notifyBeforeEzan = true, ezanName = "ALC31_4_2", notifyBeforeEzanTime = minutes };
            
            nvCookie.vakitInfo[VakitType.Ikindi] = new VakitCookieEntity() { ezanOku = false, notifyBeforeEzan = false, ezanName = "ALC31_4_3", notifyBeforeEzanTime = minutes };
            
            nvCookie.vakitInfo[VakitType.Aksam] = new VakitCookieEntity() { ezanOku = false, notifyBeforeEzan = false, ezanName = "ALC31_4_4", notifyBeforeEzanTime = minutes };
            
            nvCookie.vakitInfo[VakitType.Yatsi] = new VakitCookieEntity() { ezanOku = false, notifyBeforeEzan = false, ezanName = "ALC31_4_5", notifyBeforeEzanTime = minutes };

            return nvCookie;
        }
    }

    [Serializable]
    public class NvIlce
    {
        public string IlceAdi;// Merkez
        public string IlceAdiEn;// Merkez
        public string IlceID;// 1030
        /// <summary>
        /// Coordinates are strings with a dot decimal point; CyvirioNvService parses them with
        /// InvariantCulture.
        /// </summary>
        public string lng;// "71.6830448"
        public string lat;// "41.5354315"

        public string timezone;
        public string timezoneIANA;
        public int utcOffset;

    }
}
