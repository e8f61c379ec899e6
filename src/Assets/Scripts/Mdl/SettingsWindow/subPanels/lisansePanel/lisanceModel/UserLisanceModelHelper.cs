/*
 * The model is read from the encrypted prefs once and cached, so every caller edits the same
 * instance, and SaveModel writes it back under one key.
 */
using Assets.Scripts.App.Dm.Cookies;

namespace Assets.Scripts.Mdl.SettingsWindow.subPanels.lisansePanel.lisanceModel
{
    /// <summary>
    /// Keeps the one licence model, stored encrypted in the player prefs.
    /// </summary>
    public static class UserLisanceModelHelper
    {
        private const string KEY = "user_lisance_model";
        private static UserLisanceModel model;

        public static UserLisanceModel GetModel()
        {
            if (model == null)
                model = AlcPlayerPrefs.GetEncObject<UserLisanceModel>(KEY) ?? new UserLisanceModel();
            return model;
        }

        public static void SaveModel()
        {
            AlcPlayerPrefs.SaveEncObject(KEY, GetModel());
        }
    }
}
