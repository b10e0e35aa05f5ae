/// <summary>
/// A level load with no work: each poll reports nothing left, done, and no error.
/// </summary>
public class AssetBundleLevelLoaderSimulation : AssetBundleLoader
{
    public AssetBundleLevelLoaderSimulation()
    {
    }

    public override bool Update()
    {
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
