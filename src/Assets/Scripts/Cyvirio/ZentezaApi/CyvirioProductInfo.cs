/*
 * Serializable models for a product-info payload. The container wraps a single product under the
 * field name media. Price and old_price are strings, so callers insert them into UI text
 * unchanged.
 */
using System;
using UnityEngine;

namespace Assets.Scripts.Cyvirio.ZentezaApi { 
    [Serializable]
    public class CyvirioProductInfoContainer {
        public CyvirioProductInfo media;
    }
    [Serializable]
    public class CyvirioProductInfo {
        public int id;
        public string lang;
        public string mtype;
        public string title;
        public string friendly_url;
        public string author;
        public string price;
        public string description;
        public string contents;
        public string old_price;
        public string image;
        public int appstore_id;
        public string iscampaign;
        public string filesize;
    }

}
