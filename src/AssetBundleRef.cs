/*
 * Wraps one loaded AssetBundle with its name and a reference count that starts at one for its
 * creator. AssetBundleManager changes the count through UpdateReferencedCount and unloads the
 * bundle at zero. Load and instantiate calls go to the bundle unless the manager's simulation flag
 * is set; in that case the simulation helpers return null.
 */
using UnityEngine;
using System.Linq;

public class AssetBundleRef
{
    private string              name;
    private AssetBundle         assetBundle;
    private int                 referencedCount;

    public AssetBundleRef(string name_, AssetBundle assetBundle_)
    {
        name                    = name_;
        assetBundle             = assetBundle_;
        referencedCount         = 1;
    }

    public string Name
    {
        get
        {
            return name;
        }
    }

    public int ReferencedCount
    {
        get
        {
            return referencedCount;
        }
    }

    public AssetBundle AssetBundle
    {
        get
        {
            return assetBundle;
        }
    }

    /// <summary>
    /// Loads the asset and clones it; a missing asset gives null and no clone.
    /// </summary>
    public Object Instantiate(string assetName, System.Type type)
    {
        Object asset            = LoadAsset(assetName, type);
        if(null == asset)
        {
            return null;
        }
        
        return Object.Instantiate(asset);
    }

    public Object Instantiate(string assetName)
    {
        Object asset            = LoadAsset(assetName);
        if(null == asset)
        {
            return null;
        }

        return Object.Instantiate(asset);
    }

    #region Load asset
    public Object LoadAsset(string assetName)
    {
        if(AssetBundleManager.Instance.SimulateAssetBundleInEditor)
        {
            return LoadAssetFromAssetName(assetName);
        }
        return assetBundle.LoadAsset(assetName);
    }

    public Object LoadAsset(string assetName, System.Type type)
    {
        if(AssetBundleManager.Instance.SimulateAssetBundleInEditor)
        {
            return LoadAssetFromAssetName(assetName, type);
        }
        return assetBundle.LoadAsset(assetName, type);
    }

    /// <summary>
    /// Loads every asset, then keeps those of type T; a bundle with three textures and two
    /// materials returns two entries for Material.
    /// </summary>
    public T[] LoadAssetAll<T>()
    {
        if(AssetBundleManager.Instance.SimulateAssetBundleInEditor)
        {
            return LoadAllAssetFromAssetName<T>();
        }
        return assetBundle.LoadAllAssets().OfType<T>().ToArray();
    }

    /// <summary>
    /// In simulation this returns null, so callers must handle a null request.
    /// </summary>
    public AssetBundleRequest LoadAssetAsync(string assetName, System.Type type)
    {
        if(AssetBundleManager.Instance.SimulateAssetBundleInEditor)
        {
            LoadAssetFromAssetName(assetName);
            return null;
        }

        return assetBundle.LoadAssetAsync(assetName, type);
    }
    #endregion

    #region Unload assets
    /// <summary>
    /// With destroyObject true, assets already loaded from the bundle are destroyed too.
    /// </summary>
    public void Unload(bool destroyObject)
    {
        if(!AssetBundleManager.Instance.SimulateAssetBundleInEditor)
        {
            assetBundle.Unload(destroyObject);
        }
    }
    #endregion

    /// <summary>
    /// Adds a signed delta and returns the new count with no lower bound; 1 with -1 gives 0, which
    /// the manager treats as the last release.
    /// </summary>
    public int UpdateReferencedCount(int count)
    {
        referencedCount     += count;

        return referencedCount;
    }

    #region Editor simulation
    private Object LoadAssetFromAssetName(string assetName, System.Type type)
    {
        return null;
    }

    private Object LoadAssetFromAssetName(string assetName)
    {
        return null;
    }

    private T[] LoadAllAssetFromAssetName<T>()
    {
        return null;
    }

    /// <summary>
    /// Reassigns each material the shader found under its current shader's name.
    /// </summary>
    private static void ResetMaterialFromShader(Material[] materials)
    {
        if(null == materials)
        {
            return;
        }

        for(int i = 0; i < materials.Length; i ++)
        {
            materials[i].shader     = Shader.Find(materials[i].shader.name);
        }
    }
    #endregion
}
