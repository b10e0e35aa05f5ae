using UnityEngine;

/// <summary>
/// Names the folder that holds the asset bundles built for the running platform.
/// </summary>
public static class PlatformAsserBundle
{
    /// <summary>
    /// "Android" or "iOS"; null for a platform no bundles are built for.
    /// </summary>
    public static string GetPlatformFolderForAssetBundles()
    {
        switch (Application.platform)
        {
            case RuntimePlatform.Android:
                return "Android";
            case RuntimePlatform.IPhonePlayer:
                return "iOS";
            default:
                return null;
        }
    }
}
