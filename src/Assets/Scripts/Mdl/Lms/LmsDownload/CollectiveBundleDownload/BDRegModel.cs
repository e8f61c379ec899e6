/*
 * Holds the user's saved collective-download settings as four flags and combines them with network
 * reachability in CanUse. The settings are loaded from and saved to a file under persistent data.
 * DeserializeModel creates and saves defaults when nothing can be read.
 */
using System.IO;
using App.Dm;
using UnityEngine;

namespace Assets.Scripts.Mdl.Lms.LmsDownload.CollectiveBundleDownload
{
    [System.Serializable]
    public class BDRegModel
    {
        public bool didMemoryErrorReceived;
        public bool userAllowDownGoOnAction;
        public bool onlyWifiMode;
        public bool allDownloadedOnce;

        public bool CanUse ()
        {
            // With Wi-Fi-only mode on, any reachability other than local area network, such as
            // mobile data or no network, blocks downloading.
            if (onlyWifiMode && Application.internetReachability != NetworkReachability.ReachableViaLocalAreaNetwork)
                return false;

            // Example: downloads allowed, no memory error and not everything downloaded yet gives
            // true.
            return !didMemoryErrorReceived
                   && userAllowDownGoOnAction
                   && !allDownloadedOnce
                ;
        }

        static BDRegModel CreateInstance()
        {
            BDRegModel _model = new BDRegModel();
            _model.didMemoryErrorReceived = false;
            _model.userAllowDownGoOnAction = true;

            // Both branches set onlyWifiMode to false, so the default is the same on every
            // platform.
            if (Application.platform == RuntimePlatform.Android ||
                Application.platform == RuntimePlatform.IPhonePlayer  )
            {
                _model.onlyWifiMode = false;
            }
            else
            {
                _model.onlyWifiMode = false;
            }



            _model.allDownloadedOnce = false;
            return _model;
        }


        public static BDRegModel DeserializeModel()
        {
            var deserializeModel = AlcCookies.DeserializeByPath<BDRegModel>(GetPath());
            // When the read yields null, defaults are created and written at once, so later reads
            // find a file.
            if (deserializeModel == null)
            {
                deserializeModel = CreateInstance();
                deserializeModel.SerializeModel();
            }
            return deserializeModel;
        }

        public void SerializeModel()
        {
            var path = GetPath();
            AlcCookies.SerializeByPath(this, path);
        }

        static string GetPath()
        {
            return Path.Combine(Application.persistentDataPath, "data0",
                "bdregmdl.dat");
        }


    }
}
