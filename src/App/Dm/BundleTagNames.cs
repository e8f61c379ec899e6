using UnityEngine;


namespace App.Dm
{
    /// <summary>
    /// sık kullanılan tagler method isimleri  paramatre isimleri- için bendeleri oluşturalım
    /// </summary>
    public class BundleTagNames
    {
        /// <summary>
        /// Shared tag strings; changing a value breaks lookups for content tagged with the old one.
        /// </summary>
        public const string SFX = "sfx";
        public const string GAME = "game";
        public const string MUSIC = "music";
        public const string BG_MUSIC = "bg_music";
        public const string ELIFBA = "eb";
}
}
