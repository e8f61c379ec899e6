/*
 * Abstract base that maps to a sub-panel name, with UpdateDm as an empty overridable hook.
 */
using Assets.Scripts.Mdl.Lms.Services;
using Assets.Scripts.Mdl.SettingsWindow;
using UnityEngine;


namespace Assets.Scripts.Mdl.SettingsWindow
{
    public abstract class SettingsSubPanelsNavDm
    {
        public abstract string GetMappedPanelName();
        
        public virtual void UpdateDm()
        {
            
        }
    }
}
