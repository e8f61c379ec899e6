/*
 * Holds a month of computed prayer times and finds a day by its date string. NamazVakti maps the
 * calculator's seven time strings to named fields and writes its own date key. Both GetNamazVakti
 * overloads rebuild that key with the same "dd.MM.yyy" pattern to find the matching entry.
 */
using System;
using System.Linq;
using UnityEngine;

namespace Assets.Scripts.Mdl.PrayerTimes.Dm
{
    public class NvConstants
    {
        /// <summary>
        /// NvRegionService.InitData loads bundled data only for ULKE_ID_UZBEKISTAN, which is also
        /// the default country in NvCookieHelper.CreateDefault.
        /// </summary>
        public static int ULKE_ID_UZBEKISTAN = 131;
        public static int ULKE_ID_TURKEY = 2;
    }

    [Serializable]
    public class MounthlyTimeDm
    {
        public bool success;
        public DateTime checkDate;
        public NamazVakti[] list;

        public NamazVakti GetNamazVakti(int day, int month, int year)
        {
            var dt = new DateTime(year, month, day);
            var dayKey = dt.ToString("dd.MM.yyy");
            // For 14 March 2018 the key is "14.03.2018"; no match gives null, and two entries with
            // the same key make SingleOrDefault throw.
            return list.SingleOrDefault(x => x.miladiTarihKisa == dayKey);
        }

        public NamazVakti GetNamazVakti(DateTime dt)
        {
            var dayKey = dt.ToString("dd.MM.yyy");
            return list.SingleOrDefault(x => x.miladiTarihKisa == dayKey);
        }
    }

    [Serializable]
    public class NamazVakti
    {
        public string miladiTarihKisa;
        public string miladiTarihKisaIso8601;
        public string miladiTarihUzun;
        public string miladiTarihUzunIso8601;
        public string hicriTarihKisa;
        public string hicriTarihKisaIso8601;
        public string hicriTarihUzun;
        public string hicriTarihUzunIso8601;
        [SerializeField]
        public string gunesDogus;
        public string ogle;
        public string kibleSaati;
        public string ikindi;
        [SerializeField]
        public string aksam;
        [SerializeField]
        public string ayinSekliURL;
        [SerializeField]
        public string gunes;
        [SerializeField]
        public string gunesBatis;
        public string imsak;
        public string yatsi;

        public NamazVakti(DateTime date, string[] pTimes)
        {
            // Exactly seven strings are required, in the order read below, with index 4 going to
            // gunesBatis.
            if (pTimes == null || pTimes.Length != 7)
            {
                throw new InvalidOperationException("6 vakit girilmeli");
            }

            imsak = pTimes[0];
            gunes = pTimes[1];
            ogle = pTimes[2];
            ikindi = pTimes[3];
            //Sunset [4]
            aksam = pTimes[5];
            yatsi = pTimes[6];

            gunesBatis = pTimes[4];

            kibleSaati = "";
            ayinSekliURL = "";
            gunesDogus = "";
            hicriTarihKisaIso8601 = "";
            hicriTarihKisa = "";
            hicriTarihUzun = "";
            hicriTarihUzunIso8601 = "";
            miladiTarihKisaIso8601 = "";

            // Dates are formatted with the "uz" culture, so miladiTarihUzun carries Uzbek weekday
            // and month names; its first letter is upper-cased on the next line.
            var currentCulture = new System.Globalization.CultureInfo("uz");
            miladiTarihKisa = date.ToString("dd.MM.yyy", currentCulture);
            miladiTarihUzun = date.ToString("dddd, dd MMMM", currentCulture);
            miladiTarihUzun = miladiTarihUzun[0].ToString().ToUpper() + miladiTarihUzun.Substring(1);
        }
    }
}
