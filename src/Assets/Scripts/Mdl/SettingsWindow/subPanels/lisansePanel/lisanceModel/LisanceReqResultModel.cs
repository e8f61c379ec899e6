namespace Assets.Scripts.Mdl.SettingsWindow.subPanels.lisansePanel.lisanceModel
{
    /// <summary>
    /// The licence server's reply to a serial key request.
    /// </summary>
    [System.Serializable]
    public class LisanceReqResultModel
    {
        public bool success;
        public string message;
        public string keyState;
        public string keyRefId;
    }
}
