using App.Dm;
using Common.Core;

namespace Assets.Scripts.Games.Common.GameModel.LevelModel
{
    public class LevelItemModel : SmObject
    {
	    /// <summary>
	    /// Lock state and star reward come from here; this is null until InitDm assigns it.
	    /// </summary>
	    public GameLevelRegDm reg;
	    public string iconName;
	    /// <summary>
	    /// Zero-based position in stageList, set by InitDm. The menu shows index + 1.
	    /// </summary>
	    public int index;
        /// <summary>
        /// satin alinmis oldugu icin erisime izin veriliyor
        /// </summary>
	    public bool accessible = false;
    }
}
