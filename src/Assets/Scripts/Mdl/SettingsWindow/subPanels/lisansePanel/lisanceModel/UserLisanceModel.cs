namespace Assets.Scripts.Mdl.SettingsWindow.subPanels.lisansePanel.lisanceModel
{
    /// <summary>
    /// The serial key and the owner details the user entered, with the key's state.
    /// </summary>
    [System.Serializable]
    public class UserLisanceModel
    {
        public UserLisanceState licanseState;
        public string LisanceKey;
        public string Name;
        public string Surname;
        public string EMail;
        public string PhoneNumber;
    }
}
