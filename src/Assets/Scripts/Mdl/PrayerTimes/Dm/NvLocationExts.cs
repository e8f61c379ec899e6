/*
 * Loads the country, city and district tree for prayer times and answers questions about the
 * user's current selection. NvRegionService.InitData picks a source by country id. For Uzbekistan
 * it uses the bundled uz_cntr JSON; otherwise it reads a cached file under persistentDataPath, or
 * downloads the data and caches it. Successful loads end with onReady and caught failures with
 * onFail. The getters return null or an empty string until currentUlke is set, and the selection
 * getters read the ids in CookieHelper.nvCookie. NvLocationExts picks a localized name from the
 * LangDm language flags.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using App.EvneMex.Helpers;
using App.Dm;
using Assets.Scripts.App.Dm.DirDm;
using UnityEngine;
using UnityEngine.Networking;

namespace Assets.Scripts.Mdl.PrayerTimes.Dm
{
    public static class NvLocationExts
    {
        /// <summary>
        /// Searches every city of the country and returns the first district whose IlceID equals
        /// ilceId, or null; a duplicate id inside one city's list makes SingleOrDefault throw.
        /// </summary>
        public static NvIlce FindIlce(this NvUlke ulke, string ilceId)
        {
            if (ulke == null) {return null;}
            foreach (var sehir in ulke.SehirList)
            {
                var ilce = sehir.IlceList.SingleOrDefault(x => x.IlceID == ilceId);
                if (ilce != null) {return ilce;}
            }
            return null;
        }

        /// <summary>
        /// Returns the Turkish name when LangDm.IsTr and the English one otherwise; cities and
        /// districts have no Uzbek name, so Uzbek falls back to English.
        /// </summary>
        public static string GetName(this NvSehir loc)
        {
            if (loc == null) {return null;}
            if (LangDm.IsTr)
            {   return loc.SehirAdi;    }
            return loc.SehirAdiEn;
        }
        
        public static string GetName(this NvIlce loc)
        {
            if (loc == null) {return null;}
            if (LangDm.IsTr)
            {   return loc.IlceAdi;    }
            return loc.IlceAdiEn;
        }
        
        /// <summary>
        /// Countries also check LangDm.IsUz, after Turkish and before falling back to English.
        /// </summary>
        public static string GetName(this NvUlke loc)
        {
            if (loc == null) {return null;}
            if (LangDm.IsTr)
            {   return loc.UlkeAdi;    }
            if (LangDm.IsUz)
            {
                return loc.UlkeAdiUz;
            }
            return loc.UlkeAdiEn;
        }
    }

    [Serializable]
    public class NvUlkeNod
    {
        public string UlkeAdi;
        public string UlkeAdiEn;
        public string UlkeAdiUz;
        public string UlkeID;
    }
    
    /// <summary>
    /// JsonUtility.FromJson cannot read a bare JSON array, so the country list must sit under a
    /// "list" field of an object.
    /// </summary>
    [Serializable]
    public class NvRegionHolder
    {
        public List<NvUlkeNod> list;
    }
    
    public class NvRegionService
    {
        private bool _isReady;
        private string countryLocalFileName;
        private string countryLocalPath;
        private int ulkeId;
        private Action onReady;
        private Action onFail;

        private NvUlke currentUlke;

        /// <summary>
        /// The callbacks are stored before loading because the branches report through them. The
        /// Uzbekistan branch finishes synchronously, while the other may finish frames later
        /// through a coroutine.
        /// </summary>
        public void InitData(int ulkeId, Action onReady, Action onFail)
        {
            this.ulkeId = ulkeId;
            this.onReady = onReady;
            this.onFail = onFail;
            if (ulkeId == NvConstants.ULKE_ID_UZBEKISTAN)
            {
                InitUzbekistanData();
            }
            else
            {
                InitCountryData();
            }
        }

        /// <summary>
        /// Reads the bundled "ulkeler" country list from Json/nv through PerResIO; missing text or
        /// an unparsed holder gives null.
        /// </summary>
        public static List<NvUlkeNod> getUlkeNodList()
        {
            const string fileName = "ulkeler";
            string text = PerResIO.GetText(fileName, System.IO.Path.Combine("Json", "nv"));
            if (text == null) {return null; }
            var holder = JsonUtility.FromJson<NvRegionHolder>(text);
            if (holder == null)
            {
                return null;
            }
            
            return holder.list;
        }

        public NvUlke getUlkeDm()
        {
            return currentUlke;
        }
        
        public void InitUzbekistanData()
        {
            string text = PerResIO.GetText("uz_cntr", System.IO.Path.Combine("Json", "nv"));
            if (text == null)
            {
                Debug.LogError("FAILED PerResIO.GetText(uz_cntr.json)");
                return;
            }
            try
            {
                // A null result makes the UlkeAdi access throw, which lands in the catch and calls
                // onFail.
                currentUlke = JsonUtility.FromJson<NvUlke>(text);
                Debug.Log("ulke_adi : " + currentUlke.UlkeAdi);
                _isReady = true;
            }
            catch (Exception e)
            {
                Debug.LogError(" InitUzData exc "+ e.Message);
                onFail?.Invoke();
            }
            // onReady runs outside the try, so an exception from the callback is not reported as a
            // load failure.
            if (_isReady)
            {
                onReady?.Invoke();
            }
        }
        

        public void InitCountryData()
        {
            var cId = ulkeId;
            // For country id 2 the cache file is persistentDataPath/loc/alc2cntr.dat.
            countryLocalFileName = "alc"+cId+"cntr.dat";
            countryLocalPath = System.IO.Path.Combine(Application.persistentDataPath, "loc",  countryLocalFileName);

            // A cached copy wins over the network, so server data is fetched only when this file
            // is absent.
            if (System.IO.File.Exists(countryLocalPath))
            {
                Debug.LogWarning("NvRegionService File.Exists("+countryLocalPath+")");
                ReadCountryData();
                return;
            }

            // The download runs as a coroutine hosted by Alc.ins, so it needs that instance and a
            // reachable network; otherwise onFail is called at once.
            if (Alc.ins && Application.internetReachability != NetworkReachability.NotReachable)
            {
                Debug.LogWarning(" Alc.ins && Application.internetReachability != NetworkReachability.NotReachable ");
                Alc.ins.StartCoroutine(GetTrDataFromServer());
            }
            else
            {
                Debug.LogError("failed StartCoroutine(GetTrDataFromServer())");
                onFail?.Invoke();
            }
        }
        /// <summary>
        /// Downloads the country JSON, parses it and writes it to countryLocalPath, where later
        /// ReadCountryData calls find it.
        /// </summary>
        System.Collections.IEnumerator GetTrDataFromServer()
        {
            var url = AlcUrlProvider.GetPrayerCountryDataUrl(ulkeId);
            UnityWebRequest www = UnityWebRequest.Get(url);
            yield return www.SendWebRequest();
         
            if(www.isNetworkError || www.isHttpError) {
                Debug.Log("________________________________________wwerr");
                Debug.Log(www.error);
                onFail?.Invoke();
            }
            else {
                string outputText = www.downloadHandler.text;
                // C# forbids yield return inside a try that has a catch, so the outcome is carried
                // out of the try in hasData.
                bool hasData = false;
                try
                {
                    var fInfo = new AlcFileInfo(countryLocalPath);
                    if (!System.IO.Directory.Exists(fInfo.dirPath))
                    {
                        System.IO.Directory.CreateDirectory(fInfo.dirPath);
                    }
                    
                    currentUlke = JsonUtility.FromJson<NvUlke>(outputText);
                    if (currentUlke != null)
                    {
                        Debug.Log("ülke adı "+currentUlke.UlkeAdi);
                        AlcCookies.SerializeByPath(currentUlke, countryLocalPath);
                        hasData = true;
                    }
                }
                catch (Exception e)
                {
                    Debug.LogError(" GetTrDataFromServer exc "+e.Message);
                }
                if (hasData)
                {
                    // Waits one frame before marking the service ready and calling onReady.
                    yield return null;
                    _isReady = true;
                    
                    onReady?.Invoke();
                }
                else
                {
                    Debug.LogError(" GetTrDataFromServer hasData=false");
                    onFail?.Invoke();
                }

            }
        }


        /// <summary>
        /// Loads the cached country; any exception, including a null result hitting UlkeAdi, ends
        /// in onFail.
        /// </summary>
        private void ReadCountryData()
        {
            try
            {
                currentUlke = AlcCookies.DeserializeByPath<NvUlke>(countryLocalPath);
                Debug.Log("ulke_adi : " + currentUlke.UlkeAdi);
                _isReady = true;
                onReady?.Invoke();
            }
            catch (Exception e)
            {
                Debug.LogError(" ReadCountryData exc "+ e.Message);
                onFail?.Invoke();
            }
        }
        

        /// <summary>
        /// Returns "country_" plus the id, for example "country_2".
        /// </summary>
        string GetTrCountryFileName()
        {
            var cId = ulkeId;
            return "country_" + cId;
        }

        /// <summary>
        /// Uses the same language choice as NvLocationExts.GetName for countries, but an unloaded
        /// country gives an empty string instead of null.
        /// </summary>
        public string GetCountryName()
        {
            if (currentUlke == null) {return string.Empty;}
            if (LangDm.IsTr) { return currentUlke.UlkeAdi; }
            if (LangDm.IsUz)
            {
                return currentUlke.UlkeAdiUz;
            }
            return currentUlke.UlkeAdiEn;
        }
        
        /// <summary>
        /// Finds the city whose string SehirID equals the cookie's selectedSehirId. An unloaded
        /// country or unknown id gives an empty string, and only Turkish or English names are
        /// returned.
        /// </summary>
        public string GetSehirName()
        {
            if (currentUlke == null) {return string.Empty;}
            var cId = CookieHelper.nvCookie.selectedSehirId.ToString();

            var sehir = currentUlke.SehirList.SingleOrDefault(x => x.SehirID == cId);
            if (sehir == null) {return string.Empty;}
            if (LangDm.IsTr) { return sehir.SehirAdi; }
            return sehir.SehirAdiEn;
        }

        /// <summary>
        /// Returns only the district's localized name, or null when the city or district is not
        /// found.
        /// </summary>
        public string GetCurrentLocName()
        {
            var sName = NvLocationExts.GetName(GetSehirDm());
            var iName = NvLocationExts.GetName(GetIlceDm());
            return iName;
        }
        
        /// <summary>
        /// The district is searched only inside the selected city, so a district id from another
        /// city gives null.
        /// </summary>
        public NvIlce GetIlceDm()
        {
            var sehir = GetSehirDm();
            if (sehir == null) {return null;}
            var cId = CookieHelper.nvCookie.selectedIlceId.ToString();
            return sehir.IlceList.SingleOrDefault(x => x.IlceID == cId);
        }

        public NvSehir GetSehirDm()
        {
            if (currentUlke == null) {return null;}
            var cId = CookieHelper.nvCookie.selectedSehirId.ToString();
            return  currentUlke.SehirList.SingleOrDefault(x => x.SehirID == cId);
        }
    }
}
