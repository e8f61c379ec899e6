/*
 * Score panel contract that sets one display field's text by its name.
 */
namespace Assets.Scripts.Games.Common.Core {
    public interface IScorePanel {
        void UpdateField(string fieldName, string value);
    }
}
