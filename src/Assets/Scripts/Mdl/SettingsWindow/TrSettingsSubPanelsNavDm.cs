/*
 * Abstract SettingsSubPanelsNavDm subtype that adds no members of its own.
 */
using Assets.Scripts.Mdl.Lms.Services;
using Assets.Scripts.Mdl.SettingsWindow;
using UnityEngine;


namespace Assets.Scripts.Mdl.SettingsWindow
{
    public abstract class TrSettingsSubPanelsNavDm : SettingsSubPanelsNavDm
    {
    }
}
