/*
 * Play mode: Quran, QuranMeal or Meal, with Quran as the default.
 */
namespace Assets.Scripts.Mdl.Lms.sureDua.SureDuaModel {
    public enum SureDuaPlayMode {
        Quran, QuranMeal, Meal
    }
}
