using UnityEngine;
using System;
using UnityEngine.Networking;
#if UNITY_EDITOR
#endif


namespace AssetBundles
{
// Loaded assetBundle contains the references count which can be used to
// unload dependent assetBundles automatically.
public class LoadedAssetBundle
{
    public AssetBundle m_AssetBundle;
    public int m_ReferencedCount;

    public LoadedAssetBundle(AssetBundle assetBundle)
    {
        m_AssetBundle = assetBundle;
        m_ReferencedCount = 1;
    }
}

public abstract class AssetBundleLoadAssetOperation : AssetBundleLoadOperation
{
    public abstract T GetAsset<T>() where T : UnityEngine.Object;
}

} // namespace AssetBundles
