/*
 * Resolution mode: None, PerSegment or PerLine.
 */
namespace UnityEngine.UI.Extensions {
    public enum ResolutionMode { None, PerSegment, PerLine }
}
