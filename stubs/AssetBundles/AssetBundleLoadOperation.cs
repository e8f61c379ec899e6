// Stand-in for AssetBundleLoadOperation (Unity's AssetBundle Manager sample, not in src/): the base class that
// src/AssetBundles/AssetBundleManager.cs derives from; nothing in the app starts such an operation.
namespace AssetBundles
{
    public abstract class AssetBundleLoadOperation
    {
    }
}
