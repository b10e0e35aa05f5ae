using UnityEngine;

/// <summary>
/// Adds typed access to the loaded asset.
/// </summary>
public abstract class AssetBundleAssetLoaderBase : AssetBundleLoader
{
    public abstract T GetAsset<T>() where T : Object;
}

public class AssetBundleAssetLoaderSimulation : AssetBundleAssetLoaderBase
{
    private Object                      _simulatedObject;

    public AssetBundleAssetLoaderSimulation(Object simulatedObject)
    {
        _simulatedObject    = simulatedObject;
    }

    public override T GetAsset<T>()
    {
        // Returns null when the object is not a T.
        return _simulatedObject as T;
    }

    public override bool Update()
    {
        // Always done without error; the asset is supplied up front.
        return false;
    }
    
    public override bool IsDone()
    {
        return true;
    }

    public override string Error ()
	{
		return null;
	}
}
