namespace App.Dm
{
    /// <summary>
    /// Course names; each equals its scene group's name.
    /// </summary>
    public enum LmsName
    {
        elifba,
        canimPeygamberim,
        cocukVePeygamber,
        duaEtmeyiSeviyorum,
        masallar,
        peygamberlerTarihi,
        namazHocasi,
        surelerDualar,
        rabbimiSeviyorum
    }
}
