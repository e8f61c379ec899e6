/*
 * Abstract SettingsSubPanelsNavDm subtype with no added members.
 */
namespace Assets.Scripts.Mdl.SettingsWindow
{
    public abstract class UzSettingsSubPanelsNavDm : SettingsSubPanelsNavDm
    {
    }
}
