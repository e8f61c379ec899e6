namespace Assets.Scripts.Mdl.Lms.LmsDownload {
    /// <summary>
    /// Downloading is 0, so an unset value reads as Downloading, not NotExist.
    /// </summary>
    public enum VideoExistState {
       Downloading,	//İndiriliyor
       NotExist,	//Hiç indirilmemiş 
       Exist,   	//Tamamı indirilmiş
       SemiExist,	//Tamamı indirilmemiş (indirme durabilir)
       OnQueue,		//İndirme listesine eklenmiş
    }
}
