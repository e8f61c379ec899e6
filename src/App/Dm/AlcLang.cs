namespace App.Dm
{
    /// <summary>
    /// Content languages; the lower-case names are used in prefs keys and bundle suffixes.
    /// </summary>
    public enum AlcLang
    {
        tr,
        uz,
        en,
        ar
    }
}
