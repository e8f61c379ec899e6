using UnityEngine;

/// <summary>
/// Transform helpers, in the global namespace so every script can use them.
/// </summary>
public static class TransformExtensions
{
    /// <summary>
    /// The first descendant with the given name, searched depth first; null if there is none.
    /// </summary>
    public static Transform FindChildByRecursive(this Transform parent, string name)
    {
        foreach (Transform child in parent)
        {
            if (child.name == name)
                return child;
            var found = child.FindChildByRecursive(name);
            if (found != null)
                return found;
        }
        return null;
    }

    public static float GetHeight(this RectTransform rectTransform)
    {
        return rectTransform.rect.height;
    }
}
