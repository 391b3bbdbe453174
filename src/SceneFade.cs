using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

// A full-screen black image on its own canvas: fades in over the duration in real time, loads
// the scene, fades out and removes itself; it is kept through the load.
public class SceneFade : MonoBehaviour
{
    public string sceneName;
    public float duration;

    IEnumerator Start()
    {
        DontDestroyOnLoad(gameObject);
        gameObject.AddComponent<Canvas>().renderMode = RenderMode.ScreenSpaceOverlay;
        Image image = gameObject.AddComponent<Image>();
        image.color = new Color(0, 0, 0, 0);
        yield return image.FadeIn(duration);
        SceneManager.LoadScene(sceneName);
        yield return null;
        yield return image.FadeOut(duration);
        Destroy(gameObject);
    }
}
