/*
 * UI panel tests: confirmation and dialog boxes, pause, retry, revive, score, screen darkening,
 * the registry of panels opened by name, HUD counters and on-screen buttons. The Ui helper fills a
 * component's empty public UI fields with child objects, so each panel can run without a
 * hand-built hierarchy. Prefabs registers the dialog and darker prefabs that some panels load by
 * name, and Level adds the GemCounter, player and GameManager that the gem and death tests need.
 * Tests step simulated time and check text, alpha, positions, PlayerPrefs and the active scene
 * name.
 */
using DrareTor;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class PanelTests : World
{
    /// <summary>
    /// Creates an object named after T with a RectTransform under p, then takes or adds T. Every
    /// public field of T that is still null and whose type is a UnityEngine.UI type, CanvasGroup or
    /// GameObject gets a fresh child made by a recursive call. The child carries a component of the
    /// field's type, or an Image when the field is a GameObject, and the field is set to that
    /// component or to the child object itself.
    /// </summary>
    static T Ui<T>(Component p = null) where T : Component
    {
        var go = new GameObject(typeof(T).Name);
        go.AddComponent<RectTransform>().SetParent(p ? p.transform : null);
        // For a component that AddComponent already gives the object, such as RectTransform,
        // GetComponent returns it instead of adding a second one.
        var c = go.GetComponent<T>() ?? go.AddComponent<T>();
        foreach (var f in typeof(T).GetFields())
        {
            var t = f.FieldType;
            if (f.GetValue(c) == null && (t.Namespace == "UnityEngine.UI" || t == typeof(CanvasGroup) || t == typeof(GameObject)))
            {
                var k = Ui<RectTransform>(c).gameObject;
                var x = k.AddComponent(t == typeof(GameObject) ? typeof(Image) : t);
                f.SetValue(c, t == typeof(GameObject) ? k : x);
            }
        }
        return c;
    }

    static void Prefabs()
    {
        // The dialog prefab is registered under the name the DisplayDialog test and the revive
        // flow look it up by.
        Resources.Register("DisplayDialogPrefab", Engine.MakePrefab(Ui<DisplayDialog>().gameObject));
        var d = Ui<ScreenDarker>();
        // A darker that stops at alpha 0.5 and starts fully clear; the darker and score tests
        // expect exactly this 0.5.
        d.MaxDarkIntensity = 0.5f;
        d.darkImageUI.color = new Color(0, 0, 0, 0);
        Resources.Register("ScreenDarkerPrefab", Engine.MakePrefab(d.gameObject));
    }

    /// <summary>
    /// Builds the minimum a level needs for the gem, life and death tests: a GemCounter, a player
    /// and a GameManager.
    /// </summary>
    static CharacterController2D Level()
    {
        new GameObject().AddComponent<GemCounter>();
        var p = Player();
        new GameObject().AddComponent<GameManager>();
        return p;
    }

    // Job 32: ConfirmationPanel.Ask.
    [Fact]
    public void AskAnswersAndStacksQuestions()
    {
        ConfirmationPanel p = null;
        Scene(() => p = Ui<ConfirmationPanel>(Ui<Canvas>()));
        Engine.Frame();
        int yes = 0, no = 0;
        // The first question shows on the scene's own panel straight away.
        ConfirmationPanel.Ask("T", "Q1", () => yes++, null);
        Assert.Equal("T", p.titleUI.text);
        // Asking again while a question is open stacks it: the new one is shown first and the
        // scene's panel object is destroyed.
        ConfirmationPanel.Ask("T", "Q2", null, () => no++);
        Engine.Run(1);
        var c = ConfirmationPanel.instance;
        Assert.Equal("Q2", c.QuestionUI.text);
        Assert.False(p);
        // Answering no runs only the no callback and brings the earlier question back.
        c.NO();
        Engine.Run(1);
        Assert.Equal(1, no);
        c = ConfirmationPanel.instance;
        Assert.Equal("Q1", c.QuestionUI.text);
        c.YES();
        Engine.Run(1);
        Assert.Equal(1, yes);
        // When the last question is answered, the panel is hidden rather than destroyed.
        Assert.False(c.gameObject.activeSelf);
    }
    // Job 33: MenuUtility.DisplayDialog / DisplayDialog.
    [Fact]
    public void DisplayDialogShowsOkOrYesNoAndReplacesByName()
    {
        Canvas c = null;
        Scene(() => { c = Ui<Canvas>(); Prefabs(); });
        // With no yes or no callbacks the dialog shows only OK.
        MenuUtility.DisplayDialog("Hi", null, null, c, "u");
        var d = c.GetComponentInChildren<DisplayDialog>();
        Assert.True(d.OKButton.activeSelf);
        Assert.False(d.YesButton.activeSelf);
        int yes = 0;
        // A second dialog under the same name "u" replaces the first, which is hidden within a
        // second.
        MenuUtility.DisplayDialog("Sure?", () => yes++, null, c, "u");
        Engine.Run(1);
        Assert.False(d.gameObject.activeSelf);
        d = c.GetComponentInChildren<DisplayDialog>();
        Assert.Equal("Sure?", d.messageText.text);
        Assert.True(d.NoButton.activeSelf);
        // Yes runs its callback at once, not after a delay.
        d.Yes();
        Assert.Equal(1, yes);
    }

    // Job 34: PausePanel.
    [Fact]
    public void PauseCallsOnceAppliesMapAndLoadsScene()
    {
        PausePanel p = null;
        int n = 0;
        // Four saved gems plus three added later lead to the 7 checked after LoadScene.
        PlayerPrefs.SetInt("Gems", 4);
        Scene(() =>
        {
            n++;
            // x = 1 puts the player near the only tile at (0, 0), inside the 2 by 2 view.
            Level().transform.position = new Vector3(1, 0, 0);
            var m = Ui<LevelMap>();
            m.MainTilemap = m.gameObject.AddComponent<UnityEngine.Tilemaps.Tilemap>();
            m.MainTilemap.SetTile(new Vector3Int(), ScriptableObject.CreateInstance<UnityEngine.Tilemaps.Tile>());
            m.ShadowMapColor = Color.white;
            m.ViewSpaceSize = new Vector2Int(2, 2);
            p = Ui<PausePanel>();
            p.levelMap = m;
        });
        Engine.Frame();
        p.Call();
        // Calling the pause panel clears the shadow pixel of the explored tile, so its alpha drops
        // from the white shadow's 1 to 0.
        Assert.Equal(0, p.levelMap.ShadowMapTexture.GetPixel(0, 0).a);
        Engine.Run(0.1f);
        var y = p.rectTransform.anchoredPosition.y;
        // A second Call while the panel is already moving leaves its position unchanged.
        p.Call();
        Assert.Equal(y, p.rectTransform.anchoredPosition.y);
        GemCounter.Instance.Add(3);
        // LoadScene saves the gem total at once and reloads the scene within 0.6 s, so the scene
        // callback runs a second time.
        p.LoadScene("");
        Assert.Equal(7, PlayerPrefs.GetInt("Gems"));
        Engine.Run(0.6f);
        Assert.Equal(2, n);
    }

    // Job 35: RetryPanel.
    [Fact]
    public void RetryDiscardsGoldAndLoads()
    {
        RetryPanel r = null;
        int n = 0;
        Scene(() => { n++; r = Ui<RetryPanel>(); });
        // Registering LevelSelector lets ExitToLevelSelector load it.
        SceneManager.Register("LevelSelector", () => { });
        GoldCounter.Value = 9;
        // Retrying throws away this run's gold right away and reloads within 0.6 s.
        r.ReloadScene();
        Assert.Equal(0, GoldCounter.Value);
        Engine.Run(0.6f);
        Assert.Equal(2, n);
        GoldCounter.Value = 9;
        r.ExitToLevelSelector();
        // The exit waits: the scene is still Level at 0.4 s and has switched by 0.6 s, with the
        // gold also discarded.
        Engine.Run(0.4f);
        Assert.Equal("Level", SceneManager.GetActiveScene().name);
        Engine.Run(0.2f);
        Assert.Equal("LevelSelector", SceneManager.GetActiveScene().name);
        Assert.Equal(0, GoldCounter.Value);
    }

    /// <summary>
    /// Saves gems, builds a level with a checkpoint at the origin and a RevivePanel beside a
    /// GemShop under one canvas, then kills the player at x = 5. It returns after 0.5 s, once the
    /// death has reached the panel.
    /// </summary>
    static RevivePanel Revive(int gems)
    {
        PlayerPrefs.SetInt("Gems", gems);
        RevivePanel r = null;
        Scene(() =>
        {
            Level();
            Box(Go("Check"), 1, 1, true).gameObject.AddComponent<RessurectTouch>();
            r = Ui<RevivePanel>(Ui<Canvas>());
            Ui<GemShop>(r.transform.parent).UniqueName = "GemShop";
            Prefabs();
        });
        // The first 0.1 s lets the player touch the checkpoint before being moved away.
        Engine.Run(0.1f);
        var p = GameManager.instance.Player;
        p.transform.position = new Vector3(5, 0, 0);
        p.damage.life = 0;
        Engine.Run(0.5f);
        return r;
    }

    // Job 36: RevivePanel.
    [Fact]
    public void ReviveSpendsGemsAndDoublesCost()
    {
        var r = Revive(35);
        // The first revive is quoted at 10 gems.
        Assert.Contains("spend 10 gems", r.QuestonUIText.text);
        // Giving the music channel a clip lets the test check that reviving resumes the music.
        AudioSingleton.instance.musicChannel.clip = new AudioClip("m", 60);
        r.ReviveFromCheckPoint();
        Engine.Run(0.5f);
        var p = GameManager.instance.Player;
        // Reviving puts the player back at the checkpoint, alive, and takes 10 of the 35 gems.
        Assert.Equal(Vector3.zero, p.transform.position);
        Assert.False(p.dead);
        Assert.Equal(25, PlayerPrefs.GetInt("Gems"));
        Assert.True(AudioSingleton.instance.musicChannel.isPlaying);
        p.damage.life = 0;
        Engine.Run(0.1f);
        // Dying again doubles the price to 20.
        Assert.Contains("spend 20 gems", r.QuestonUIText.text);
    }

    // Job 36: too few gems to revive offers the GemShop.
    [Fact]
    public void ReviveWithTooFewGemsOffersGemShop()
    {
        // Five gems are fewer than the 10 a revive costs.
        var r = Revive(5);
        r.ReviveFromCheckPoint();
        var d = r.transform.parent.GetComponentInChildren<DisplayDialog>();
        // The refusal dialog opens under the same canvas, and the player stays dead.
        Assert.StartsWith("You don't have enough gems", d.messageText.text);
        Assert.True(GameManager.instance.Player.dead);
        // Agreeing opens the panel registered as GemShop.
        d.Yes();
        Assert.True(CallablePanel.registredPanels["GemShop"].Waiting);
    }
    // Job 37: ScorePanel.CallPanel.
    [Fact]
    public void ScorePanelShowsResultsAndSaves()
    {
        ScorePanel s = null;
        CharacterController2D pl = null;
        // Saved chest and puppy totals for the level counters to read.
        PlayerPrefs.SetInt("LevelChests", 2);
        PlayerPrefs.SetInt("LevelPuppies", 3);
        Scene(() =>
        {
            var g = (pl = Level()).gameObject;
            var c = Go("C", 3).AddComponent<Coin>();
            Box(c.gameObject, 1, 1, true);
            // Registrar names the PlayerPrefs key that records this coin as collected, checked as
            // C1 = 1 below.
            c.Registrar = "C1";
            g.AddComponent<GoldCounter>();
            g.AddComponent<ChestCounter>();
            g.AddComponent<PuppyCounter>();
            g.AddComponent<RecordCounter>();
            s = Ui<ScorePanel>(Ui<Canvas>());
            s.rectTransform = (RectTransform)s.transform;
            Prefabs();
        });
        SceneManager.Register("LevelSelector", () => { });
        // Two seconds pass before the coin is collected, which the time text later shows as 00:02.
        Engine.Run(2);
        pl.transform.position = new Vector3(3, 0);
        Engine.Run(0.1f);
        GoldCounter.Value = 7;
        int done = 0;
        s.OnLevelCompleted += () => done++;
        // CallPanel darkens the screen to the darker's 0.5, slides the panel to the origin, shows
        // stars and results, saves gold, record and level progress, and raises OnLevelCompleted
        // exactly once.
        s.CallPanel();
        Engine.Run(5);
        Assert.Equal(0.5f, s.transform.parent.GetComponentInChildren<ScreenDarker>().darkImageUI.color.a);
        Assert.Equal(Vector2.zero, s.rectTransform.anchoredPosition);
        Assert.Equal(1, s.Star3.alpha);
        Assert.Equal("7", s._GoldCounter.text);
        Assert.Equal("00:02", s._TimeCounter.text);
        Assert.Equal(7, PlayerPrefs.GetFloat("Gold"));
        Assert.True(PlayerPrefs.HasKey("LevelRecord"));
        Assert.Equal(1, PlayerPrefs.GetInt("Level"));
        Assert.Equal(1, done);
        Assert.Equal(1, PlayerPrefs.GetInt("C1"));
        // Exit leads to LevelSelector within a second.
        s.Exit();
        Engine.Run(1);
        Assert.Equal("LevelSelector", SceneManager.GetActiveScene().name);
    }

    // Job 38: ScreenDarker.
    [Fact]
    public void ScreenDarkerFadesInAndClears()
    {
        Canvas c = null;
        Scene(() => { c = Ui<Canvas>(); Prefabs(); });
        // GoDarken instantiates the registered darker under the given canvas.
        var d = ScreenDarker.GoDarken(c);
        Assert.Equal(c.transform, d.transform.parent);
        Engine.Run(0.1f);
        // After 0.1 s the fade is partway up; by 0.6 s it rests at MaxDarkIntensity 0.5.
        Assert.InRange(d.darkImageUI.color.a, 0.1f, 0.4f);
        Engine.Run(0.5f);
        Assert.Equal(0.5f, d.darkImageUI.color.a);
        // GoClear fades out and destroys the darker within 0.5 s.
        d.GoClear();
        Engine.Run(0.5f);
        Assert.False(d);
    }

    // Job 39: CallablePanel family.
    [Fact]
    public void PanelsRegisterAndOpenByName()
    {
        Shop a = null, b = null;
        SkillPanel k = null;
        Scene(() =>
        {
            a = Ui<Shop>();
            b = Ui<Shop>();
            // Two panels share one name; after the first frame only the first survives.
            a.UniqueName = b.UniqueName = "Shop";
            k = Ui<SkillPanel>();
            k.UniqueName = "Skill";
        });
        Engine.Frame();
        Assert.False(b);
        Object.Instantiate(k);
        // Calling by name opens the original SkillPanel k, not the copy made just before.
        CallablePanel.CallPanel("Skill");
        Engine.Run(0.1f);
        // At 0.1 s the panel is still sliding up from below; at 0.4 s it sits at the origin.
        Assert.InRange(k.rectTransform.anchoredPosition.y, -1000, -100);
        Engine.Run(0.3f);
        Assert.Equal(Vector2.zero, k.rectTransform.anchoredPosition);
        CallablePanel.Close("Skill");
        // Closing Skill and opening Shop hides k and leaves Shop waiting.
        CallablePanel.CallPanel("Shop");
        Engine.Run(0.4f);
        Assert.False(k.gameObject.activeSelf);
        Assert.True(a.Waiting);
        // A copy of a made after the first frame reuses the taken name and is destroyed on the
        // next frame.
        var late = Object.Instantiate(a);
        Engine.Frame();
        Assert.False(late);
        CallablePanel.CallPanel("Skill");
        // After loading Castle with new panel names, opening Skills must work: the registry
        // follows the new scene.
        Scene(() => { Ui<SkillPanel>().UniqueName = "Skills"; Ui<GemShop>().UniqueName = "Gem"; }, "Castle");
        CallablePanel.CallPanel("Skills");
    }

    // Job 40: LifeCounter / ManaCounter.
    [Fact]
    public void CountersEaseToLifeAndMana()
    {
        LifeCounter l = null;
        ManaCounter m = null;
        Scene(() => { Level(); l = Ui<LifeCounter>(); m = Ui<ManaCounter>(); });
        var p = GameManager.instance.Player;
        p.damage.life = 50;
        // The expected fills, 0.5 for life 50 and 0.25 for mana 25, both match a maximum of 100.
        p.mana._Mana = 25;
        Engine.Run(0.1f);
        // The life bar eases down from full, so at 0.1 s it is still between 0.6 and 0.9.
        Assert.InRange(l.lifeBar.fillAmount, 0.6f, 0.9f);
        Engine.Run(3);
        Assert.Equal(0.5f, l.lifeBar.fillAmount, 3);
        Assert.Equal("50", l.lifebarText.text);
        Assert.Equal(0.25f, m.manaBar.fillAmount, 3);
        Assert.Equal("25", m.manaBarText.text);
        // Raising mana later moves the text to the new value too.
        p.mana._Mana = 45;
        Engine.Run(3);
        Assert.Equal("45", m.manaBarText.text);
    }

    // Job 41: FPSConter.
    [Fact]
    public void FpsShowsFrameRate()
    {
        FPSConter f = null;
        Scene(() => f = Ui<FPSConter>());
        // A single 0.04 s frame reads as 1 / 0.04 = 25 FPS.
        Engine.Frame(0.04f);
        Assert.Equal("25", f.text.text);
    }

    // Job 42: ButtonSwitcher.
    [Fact]
    public void ButtonSwitcherSwapsOnEnterAndBack()
    {
        ButtonSwitcher s = null;
        Transform p = null;
        Scene(() =>
        {
            p = Player(-3).transform;
            s = Ui<ButtonSwitcher>();
            Box(s.gameObject, 1, 1, true);
            // 256 is 1 << 8, the mask for layer 8.
            s.PlayerLayer = 256;
            s.ButtonToEnable.SetActive(false);
        });
        p.position = Vector3.zero;
        Engine.Run(0.1f);
        Assert.True(s.ButtonToEnable.activeSelf);
        // On leaving, the switch fades ButtonToDisable back in: at 0.3 s it is still invisible and
        // ButtonToEnable is still shown.
        p.position = new Vector3(-3, 0, 0);
        Engine.Run(0.3f);
        Assert.Equal(0, s.ButtonToDisable.GetComponent<Image>().color.a);
        Assert.True(s.ButtonToEnable.activeSelf);
        // By 1.3 s the swap has finished: ButtonToEnable is hidden and ButtonToDisable is fully
        // opaque.
        Engine.Run(1);
        Assert.False(s.ButtonToEnable.activeSelf);
        Assert.Equal(1, s.ButtonToDisable.GetComponent<Image>().color.a);
    }

    // Job 43: SkillChanger.
    [Fact]
    public void SkillChangerSwitchesMoves()
    {
        SkillChanger k = null;
        Scene(() =>
        {
            // Action starts disabled so that the test can see SkillChanger turn it on.
            Level().action.disable = true;
            k = Ui<SkillChanger>();
            k.SkillsToDisable = new[] { "Walk" };
            k.SkillsToEnable = new[] { "Action" };
        });
        UnityEngine.Input.SetAxis("Horizontal", 1);
        Engine.Run(0.3f);
        // The pointer press disables Walk, so the player walking right comes to a stop, and
        // enables Action.
        k.OnPointerDown(null);
        Engine.Run(1);
        var p = GameManager.instance.Player;
        Assert.Equal(0, p.velocity.x, 2);
        Assert.False(p.action.disable);
    }

    // Job 44: UIButtonToButton / SwitcherUIButtonToButton.
    [Fact]
    public void ScreenButtonsReachInput()
    {
        UIButtonToButton b = null;
        SwitcherUIButtonToButton w = null, o = null;
        Switch s = null;
        Transform p = null;
        Scene(() =>
        {
            p = Player(-3).transform;
            // The lever sits at the origin, which the player reaches later; its animator gets a
            // 0.1 s state to play.
            s = Box(Go("S"), 1, 1, true).gameObject.AddComponent<Switch>();
            s.animator = s.gameObject.AddComponent<Animator>();
            s.animator.AddState("", 0.1f);
            b = Ui<UIButtonToButton>();
            b.ButtonName = "Action";
            w = Ui<Button>().gameObject.AddComponent<SwitcherUIButtonToButton>();
            w.gameObject.AddComponent<Image>();
            o = Ui<SwitcherUIButtonToButton>();
            o.gameObject.SetActive(false);
            // Pressing w should swap to o, which starts hidden.
            w.SwitchTo = new[] { o };
        });
        Engine.Run(0.1f);
        // A tap with nothing to act on is not kept for the lever the player reaches later.
        b.OnPointerDown(null);
        b.OnPointerUp(null);
        Engine.Run(1);
        p.position = Vector3.zero;
        Engine.Run(0.1f);
        Assert.False(s.On);
        b.OnPointerDown(null);
        // The virtual button counts as held from the press itself, and stays held until release.
        Assert.True(Input.GetButton("Action"));
        Engine.Run(0.2f);
        // Within 0.2 s of the press the held Action button turns the lever on.
        Assert.True(s.On);
        Assert.True(Input.GetButton("Action"));
        b.OnPointerUp(null);
        Engine.Frame();
        // On the frame after release the button is up, and GetButtonUp reports that release.
        Assert.False(Input.GetButton("Action"));
        Assert.True(Input.GetButtonUp("Action"));
        w.OnPointerDown(null);
        // The swap is delayed: o is still hidden at 0.4 s, shown by 0.6 s, and w's Button is then
        // no longer interactable.
        Engine.Run(0.4f);
        Assert.False(o.gameObject.activeSelf);
        Engine.Run(0.2f);
        Assert.True(o.gameObject.activeSelf);
        Assert.False(w.GetComponent<Button>().interactable);
    }

    // Job 45: UISliderSetFloatOnPlayerPrefs.
    [Fact]
    public void SliderLoadsAndStoresVolume()
    {
        UISliderSetFloatOnPlayerPrefs m = null, x = null;
        // Only the SFX key is saved in advance, so the music slider sees no stored value.
        PlayerPrefs.SetFloat("SfxVolume", 0.3f);
        Scene(() =>
        {
            m = Ui<UISliderSetFloatOnPlayerPrefs>();
            m.Key = "MusicVolume";
            x = Ui<UISliderSetFloatOnPlayerPrefs>();
            x.Key = "SfxVolume";
        });
        Engine.Frame();
        Assert.Equal(0.3f, x.slider.value);
        // Without a stored value the music slider writes the default 1.
        Assert.Equal(1, PlayerPrefs.GetFloat("MusicVolume"));
        m.slider.value = 0.4f;
        // SetFloat saves the slider value and applies it to the music channel's volume.
        m.SetFloat();
        Assert.Equal(0.4f, PlayerPrefs.GetFloat("MusicVolume"));
        Assert.Equal(0.4f, AudioSingleton.instance.musicChannel.volume);
    }

    // Job 46: LevelSelector.LoadScene.
    [Fact]
    public void LevelSelectorPlaysAndLoads()
    {
        LevelSelector l = null;
        Scene(() => l = Go("L").AddComponent<LevelSelector>(), "Menu");
        SceneManager.Register("Level", () => { });
        l.Sfx = new AudioClip("c", 1);
        // With timeScale 0 the fade and load still progress, so they run on unscaled time.
        Time.timeScale = 0;
        l.LoadScene("Level");
        Assert.Equal(l.Sfx, AudioSource.Played[0].clip);
        // After 0.6 s the scene has not changed yet, and a black fade image is at alpha 0.7 to
        // 0.9.
        Engine.Run(0.6f);
        Assert.Equal("Menu", SceneManager.GetActiveScene().name);
        var i = Object.FindObjectOfType<SceneFade>().GetComponent<Image>();
        Assert.Equal(new Color(0, 0, 0, i.color.a), i.color);
        Assert.InRange(i.color.a, 0.7f, 0.9f);
        // The fade image survives the load, still dark, and is destroyed by 1.6 s in total.
        Engine.Run(0.2f);
        Assert.Equal("Level", SceneManager.GetActiveScene().name);
        Assert.True(i && i.color.a > 0.7f);
        Engine.Run(0.8f);
        Assert.False(i.gameObject);
    }

    // Job 47: InputDebug.
    [Fact]
    public void InputDebugFollowsAxes()
    {
        InputDebug d = null;
        Scene(() => d = Go("D").AddComponent<InputDebug>());
        UnityEngine.Input.SetAxis("Horizontal", 1);
        UnityEngine.Input.SetAxis("Vertical", -0.5f);
        Engine.Frame();
        Assert.Equal(new Vector2(1, -0.5f), d.AXIS);
    }
}
