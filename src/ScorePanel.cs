/*
 * The end-of-level score panel. CallPanel darkens the screen, hides every label and star, and
 * starts FadeIn. FadeIn slides the panel up from below and then runs ShowPanelInformations. That
 * method saves progress, raises OnLevelCompleted and reveals the stars and statistics one after
 * another. At the end, the gold gained counts up. Exit slides the panel away, resets
 * Time.timeScale and loads exitScene. FadeOut relies on the screenDarker that CallPanel created.
 * All animation uses unscaled time, so it still runs while the game is paused.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System;
public class ScorePanel : MonoBehaviour
{
    public static ScorePanel instance;

    static ScorePanel Instance;

    [GetComponentHere(true, true)] public RectTransform rectTransform;
    public float FadeTime = 1f;
    public RectTransform[] buttonsToDisable;
    public Text TimeLabel, _TimeCounter;
    float TimeElapsed;

    public Text GoldLabel;
    public Text _GoldCounter;

    public Text ChestLabel;
    public Text _ChestCounter;

    public Text BabyDogLabel;
    public Text _BabyDogCounter;

    public CanvasGroup Star1;
    public CanvasGroup Star2;
    public CanvasGroup Star3;

    public string exitScene = "LevelSelector";

    private ScreenDarker screenDarker;
    [ReadOnlyInPlayMode]
    public bool Waiting;
    public AudioClip StarShineSFX;

    void Start()
    {
        instance = this;
        // The panel starts hidden and appears only through CallPanel.
        gameObject.SetActive(false);

        print("TEMPO: " + Time.time);
    }
    public void CallPanel()
    {
        // Stops any earlier fade or reveal, so a second call restarts the sequence cleanly.
        StopAllCoroutines();
        gameObject.SetActive(true);

        screenDarker = ScreenDarker.GoDarken(GetComponentInParent<Canvas>());
        // Moved to the last sibling after the darker is spawned, so that the panel draws above the
        // dark overlay.
        transform.SetAsLastSibling();

        // The level duration is taken at the moment the panel opens, counted from GameManager's
        // LevelStartTime.
        TimeElapsed = Time.time - DrareTor.GameManager.instance.LevelStartTime;
        RecordCounter.instance.CheckToUpdateRecord();
        if (buttonsToDisable != null)
        {
            // Entries in buttonsToDisable that are null are skipped. Each remaining one stops
            // taking raycasts and is made non-interactable, so the game UI cannot be used behind
            // the panel.
            Array.ForEach(buttonsToDisable, n => { if (n != null) n.GetComponent<Image>().raycastTarget = false; });
            Array.ForEach(buttonsToDisable, n => { if (n != null) n.GetComponent<Button>().interactable = false; });
        }

        TimeLabel.SetAlpha(0);
        _TimeCounter.SetAlpha(0);

        GoldLabel.SetAlpha(0);
        _GoldCounter.SetAlpha(0);

        ChestLabel.SetAlpha(0);
        _ChestCounter.SetAlpha(0);

        BabyDogLabel.SetAlpha(0);
        _BabyDogCounter.SetAlpha(0);

        Star1.alpha = 0;
        Star2.alpha = 0;
        Star3.alpha = 0;

        StartCoroutine(FadeIn());
    }

    public void Exit()
    {
        StartCoroutine(FadeOut());

        Time.timeScale = 1;

        SceneManagerExtension.LoadSceneWithFades(exitScene);
    }

    public IEnumerator FadeIn()
    {
        Waiting = true;
        rectTransform.anchoredPosition = new Vector2(0, -630);
        float t = 0;
        while (t < FadeTime)
        {
            t += Time.unscaledDeltaTime;
            // Lerps from the current position with a rising fraction, so the move eases out. It
            // reaches exactly zero once t reaches FadeTime.
            rectTransform.anchoredPosition = Vector2.Lerp(rectTransform.anchoredPosition, Vector2.zero, t / FadeTime);
            yield return new WaitForEndOfFrame();
        }
        StartCoroutine(ShowPanelInformations());

    }
    public IEnumerator ShowPanelInformations()
    {
        Waiting = true;
        // The starting gold is read before ApplyCompletion saves the counters, and it is used
        // later to show only this level's gain.
        float startGoldTemp = GoldCounter.startValue;
        ApplyCompletion();
        int chestsCollected = ChestCounter.instance.chestCount;
        int totalChests = 2;
        int babyDogCollecteds = PuppyCounter.Instance.Value;
        int totalBabyDogs = 3;
        _ChestCounter.text = chestsCollected + "/" + totalChests;
        _BabyDogCounter.text = babyDogCollecteds + "/" + totalBabyDogs;
        // The result is the mean of the chest ratio and the puppy ratio. For example, 1/2 chests
        // and 2/3 puppies give (0.5 + 0.667) / 2 ≈ 0.58. That passes the 0.3 threshold for one
        // star but not the 0.6 threshold for the second. Collecting everything gives 1.0 and all
        // three stars.
        float chestsCompletion = (((float)chestsCollected / totalChests) + ((float)babyDogCollecteds / totalBabyDogs)) / 2;
        print("1 " + chestsCompletion);
        if (chestsCompletion > .3f)
        {
            Star1.Pulse(2, .3f);
            if (StarShineSFX != null) AudioSingleton.instance.PlaySFX(StarShineSFX, transform.position, 1);
            // Each earned star finishes fading in before the next check runs, so the stars appear
            // one at a time.
            yield return Star1.FadeIn(.3f);
        }
        if (chestsCompletion > .6f)
        {
            Star2.Pulse(2, .3f);
            if (StarShineSFX != null) AudioSingleton.instance.PlaySFX(StarShineSFX, transform.position, 1);
            yield return Star2.FadeIn(.3f);
        }
        if (chestsCompletion > .9f)
        {
            Star3.Pulse(2, .3f);
            if (StarShineSFX != null) AudioSingleton.instance.PlaySFX(StarShineSFX, transform.position, 1);
            yield return Star3.FadeIn(.3f);
        }

        _TimeCounter.text = TimeUtility.FormatSeconds(TimeElapsed);
        _TimeCounter.FadeIn(.3f);
        // Each value fades in without being awaited. The coroutine waits only on its label, so
        // each row finishes before the next one starts.
        yield return TimeLabel.FadeIn(.3f);

        _ChestCounter.FadeIn(.3f);
        yield return ChestLabel.FadeIn(.3f);

        _BabyDogCounter.FadeIn(.3f);
        yield return BabyDogLabel.FadeIn(.3f);

        _GoldCounter.FadeIn(.3f);
        GoldLabel.FadeIn(.3f);
        float t = 0;
        while (t < 1f)
        {
            t += Time.unscaledDeltaTime;
            // Counts from 0 up to the gold gained since the level began, over one second. The "0."
            // format shows whole numbers.
            _GoldCounter.text = Mathf.Lerp(0, GoldCounter.Value - startGoldTemp, t / 1).ToString("0.");
            yield return new WaitForEndOfFrame();
        }
    }
    void ApplyCompletion()
    {
        GoldCounter.instance.SalvarValueNoRegistro();
        GemCounter.Instance.SalvarValueNoRegistro();
        // Stores 1 under the active scene's name, which marks this level as completed in
        // PlayerPrefs.
        PlayerPrefs.SetInt(SceneManager.GetActiveScene().name, 1);
        if (OnLevelCompleted != null) OnLevelCompleted();
    }
    public delegate void EventHandler();
    public event EventHandler OnLevelCompleted;
    public IEnumerator FadeOut()
    {
        float t = 0;
        while (t < FadeTime)
        {
            t += Time.unscaledDeltaTime;
            rectTransform.anchoredPosition = Vector2.Lerp(rectTransform.anchoredPosition, new Vector2(0, -630), t / FadeTime);
            yield return new WaitForEndOfFrame();
        }
        // This wait runs on scaled time. Exit sets Time.timeScale to 1 right after starting
        // FadeOut, so the wait still ends.
        yield return new WaitForSeconds(1);

        gameObject.SetActive(false);
        screenDarker.GoClear();
    }

    public void Replay()
    {
        SceneManagerExtension.LoadSceneWithFades(SceneManager.GetActiveScene().name);
    }
}
