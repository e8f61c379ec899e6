namespace App.Comp
{
    /// <summary>
    /// Fixed message box buttons report their value; custom option buttons report their index
    /// from 0, so the fixed values stay clear of those.
    /// </summary>
    public enum MessageBoxBtnType
    {
        Ok = 100,
        Cancel = 200,
        Yes = 300,
        No = 500
    }
}
