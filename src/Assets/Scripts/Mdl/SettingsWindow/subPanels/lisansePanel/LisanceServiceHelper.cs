using System;
using System.Collections;
using UniRx;
using UnityEngine;
using UnityEngine.Networking;

namespace Assets.Scripts.Mdl.SettingsWindow.subPanels.lisansePanel
{
    /// <summary>
    /// Posts a form to an API url and hands the JSON reply, parsed as T, to the callback; the
    /// callback gets null when the request or the parsing fails.
    /// </summary>
    public static class LisanceServiceHelper
    {
        /// <summary>
        /// Returns false, without calling back, when there is no internet connection.
        /// </summary>
        public static bool DoGETAsy<T>(string url, Action<T> callback, WWWForm form, bool blocking = false) where T : class
        {
            if (Application.internetReachability == NetworkReachability.NotReachable)
                return false;
            Observable.FromCoroutine(() => Request(url, callback, form)).Subscribe();
            return true;
        }

        private static IEnumerator Request<T>(string url, Action<T> callback, WWWForm form) where T : class
        {
            using (var request = form != null ? UnityWebRequest.Post(url, form) : UnityWebRequest.Get(url))
            {
                yield return request.SendWebRequest();
                T result = null;
                if (request.isNetworkError || request.isHttpError)
                {
                    Debug.LogWarning(url + " : " + request.error);
                }
                else
                {
                    try
                    {
                        result = JsonUtility.FromJson<T>(request.downloadHandler.text);
                    }
                    catch (Exception e)
                    {
                        Debug.LogWarning(url + " : " + e.Message);
                    }
                }
                callback(result);
            }
        }
    }
}
