/*
 * Loads the scene named in LOAD_SCEAN_NAME. It waits one frame, asks ResourceManager to store that
 * scene's resources and put away others, and waits until ResourceManager reports done. It then
 * loads the scene asynchronously while showing its progress.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using UnityEngine.SceneManagement;

public class AssetBundleSceneLoader : MonoBehaviour
{
    public static string        LOAD_SCEAN_NAME;
    public Text                 _progressLabel;

    private void Start()
    {
        StartCoroutine(Load());
    }

    private IEnumerator Load()
    {
        yield return null;

        if(!AssetBundleManager.Instance.SimulateAssetBundleInEditor)
        {
            ResourceManager.Instance.StoreSceneResourceAndPutAwayOthers(LOAD_SCEAN_NAME);
        }

        while(!ResourceManager.Instance.IsDone)
        {
            yield return new WaitForEndOfFrame();
        }

        AsyncOperation async            = SceneManager.LoadSceneAsync(LOAD_SCEAN_NAME);
        while (!async.isDone)
        {
            // Progress runs from 0 to 1; 0.456 becomes 45.6, rounds to 46 and shows "Loading…46%".
            float progress              = async.progress * 100.0f;
            int pRounded                = Mathf.RoundToInt(progress);
            _progressLabel.text         = "Loading…" + pRounded.ToString()+ "%";
            yield return null;
        }
    }
}
