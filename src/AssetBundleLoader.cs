using UnityEngine;

/// <summary>
/// A load that is polled until done: Update returns true while work remains, and Error is null
/// unless the load failed.
/// </summary>
public abstract class AssetBundleLoader
{
    public abstract bool Update();

    public abstract bool IsDone();

    public abstract string Error();
}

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
