/*
 * Marker component that lets the user panel find its name input field.
 */
using UnityEngine;

namespace Assets.Scripts.Mdl.SettingsWindow.subPanels.userPanel
{
    public class RallarexSwUPNameInputField : MonoBehaviour
    {

    }
}
