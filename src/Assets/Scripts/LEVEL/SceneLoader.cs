/*
 * Loads a scene asynchronously behind a loading screen. Load shows the loading object, starts the
 * load and runs a coroutine that copies the operation's progress into the fill image each frame
 * until the load is done.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace VallaTra.Data.Levels
{
    public class SceneLoader : MonoBehaviour
    {
        [Header("Loading refs")]
        [SerializeField]
        private GameObject loading;
        [SerializeField]
        private Image loadingProgress;
        [SerializeField]
        private Image image;

        private AsyncOperation asyncLevelLoad;

        public void Load(string sceneName)
        {
            loading.SetActive(true);
            asyncLevelLoad = SceneManager.LoadSceneAsync(sceneName);
            StartCoroutine(LoadingProcess(asyncLevelLoad));
        }

        private IEnumerator LoadingProcess(AsyncOperation asyncLevelLoad)
        {
            while (!asyncLevelLoad.isDone)
            {
                // Both progress and fillAmount use the range 0 to 1, so the value is copied
                // without scaling.
                loadingProgress.fillAmount = asyncLevelLoad.progress;
                yield return null;
            }
        }
    }
}
