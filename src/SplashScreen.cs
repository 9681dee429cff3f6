/*
 * Keeps the splash canvas alive across the load of scene_start, then fades it out and cleans up.
 * Waiting for end of frame lets the splash draw before loading starts. After the load the object
 * is destroyed 0.1 s after the 0.5 s fade, and unused assets are released 0.1 s after that.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public class SplashScreen : MonoBehaviour
{
    [SerializeField] CanvasGroup _MainCanvasGroup;

    float timeToFadeout = 0.5f;

    void Start()
    {
        DontDestroyOnLoad(gameObject);

        StartCoroutine(LoadSceneAsync());
    }

    IEnumerator LoadSceneAsync()
    {
        yield return new WaitForEndOfFrame();

        var async = SceneManager.LoadSceneAsync("scene_start");

        while (!async.isDone)
        {
            yield return new WaitForEndOfFrame();
        }
        yield return new WaitForEndOfFrame();

        UI.FadeOut_Transparency_CanvasGroup(_MainCanvasGroup, timeToFadeout);
        Destroy(gameObject, timeToFadeout + 0.1f);
        UI.UnloadUnusedAssets(timeToFadeout + 0.2f);
    }
}
