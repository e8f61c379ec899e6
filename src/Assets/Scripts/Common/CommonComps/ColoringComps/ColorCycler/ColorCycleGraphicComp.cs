/*
 * Subclass of ColorCyclerComp that adds nothing and inherits its cycling and SetColor unchanged.
 */
using Assets.Scripts.Common.CommonComps.ColoringComps;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Common.CommonComps.ColoringComps.ColorCycler
{
    public class ColorCycleGraphicComp : ColorCyclerComp
    {
    }
}
