/*
 * Static accessors over Unity PlayerPrefs for the active user's name and id, a database key, a key
 * registration id, and objects stored as encrypted JSON. The string keys are fixed literals, so
 * renaming one leaves existing saved values unreachable. SaveEncObject and GetEncObject are a
 * matched pair: JSON through JsonUtility, encrypted and decrypted with FastCipher.
 */
using App.Dm;
using Assets.Scripts.Common.Utils;
using UnityEngine;
namespace Assets.Scripts.App.Dm.Cookies
{
    public class AlcPlayerPrefs
    {
        public static string activeUserName
        {
            get
            {
                // The fallback name is localized with the "alim_cocuk" key only when LangDm.ins
                // exists. A name saved under "activeUserName" always takes priority.
                string userName="Alim Çocuk";
                if(LangDm.ins!=null)
                 userName = LangDm.ins.Lcl("alim_cocuk", userName);
                return PlayerPrefs.GetString("activeUserName", userName);
            }
            set
            {
                PlayerPrefs.SetString("activeUserName", value);
            }
        }
        public static string activeUserId
        {
            get
            {
                var val = PlayerPrefs.GetString("activeUserId", null);
                // On first read, or when the saved value is empty, a 12-character random id is
                // created and saved. Later reads then return the same id.
                if (string.IsNullOrEmpty(val))
                {
                    val = StringUtils.MakeRandomString(12);
                    PlayerPrefs.SetString("activeUserId", val);
                }
                return val;
                
            }
            set
            {
                PlayerPrefs.SetString("activeUserId", value);
            }
        }
        public static int dbKey
        {
            get
            {
                return PlayerPrefs.GetInt("db_key", 0);
            }
            set
            {
                PlayerPrefs.SetInt("db_key", value);
            }
        }
        public static string keyRegisterId
        {
            get
            {
                return PlayerPrefs.GetString("key_ref_id", null); ;
            }
            set
            {
                PlayerPrefs.SetString("key_ref_id", value);
            }
        }
        public static void SaveEncObject<T>(string key, T obj) where T: class
        {
            if (obj == null)
            {

                // Saving null deletes the key rather than writing an empty entry.
                PlayerPrefs.DeleteKey(key);
                return;
            }
            var plainText = JsonUtility.ToJson(obj);
            var encText = FastCipher.Encrypt(plainText);
            PlayerPrefs.SetString(key, encText);
        }
        public static T GetEncObject<T>(string key)
        {
            var encText = PlayerPrefs.GetString(key);
            // A missing or blank entry returns default without trying to decrypt.
            if (string.IsNullOrWhiteSpace(encText))
            {
                return default;
            }
            try
            {
                var plainText = FastCipher.Decrypt(encText);
                return JsonUtility.FromJson<T>(plainText);
            }
            catch (System.Exception ex)
            {
                Debug.LogError(ex.Message);
                return default;
            }
        }
    }
}
