/*
 * Navigation mode: Auto or Manual.
 */
namespace UnityEngine.UI.Extensions {
    public enum NavigationMode { Auto, Manual };
}
