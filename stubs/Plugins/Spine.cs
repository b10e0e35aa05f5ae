// Stands in for the spine-unity 3.x runtime (Spine, Spine.Unity): a skeleton renderer with the fields the game sets.
// Nothing is drawn, so Initialize has nothing to rebuild.
using UnityEngine;
using UnityEngine.UI;

namespace Spine
{
    /// <summary>
    /// The game imports this namespace but uses nothing from it.
    /// </summary>
    internal static class Placeholder
    {
    }
}

namespace Spine.Unity
{
    public class SkeletonDataAsset : ScriptableObject
    {
    }

    public class SkeletonGraphic : MaskableGraphic
    {
        public SkeletonDataAsset skeletonDataAsset;
        public string initialSkinName;
        public string startingAnimation;
        public bool startingLoop;

        public void Initialize(bool overwrite)
        {
        }
    }
}
