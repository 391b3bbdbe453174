/*
 * Scenario tests for the interactive objects: doors, switches, teleporters, dialogue boxes and the
 * dialogue store. Obj builds an object whose Animator states each last 0.5 s, and Sw and Tp build
 * a switch and a teleporter on top of it. F makes a one-entry CallFunction list, and Ph builds a
 * phrase that by default stays up until Action is pressed. Each test builds its level in Scene,
 * calls Press, and steps time with Engine.Run while checking clips, positions, cutscene mode and
 * Debug.Logs. Calls aimed at a switch's Test and Test2 are recognised by the log lines T1 and T2.
 */
using DrareTor;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using P = DialogueBox.Dialogue.Phrase;

public class InteractionTests : World
{
    const string T1 = "Funcionando o acionador", T2 = T1 + " 2";
    /// <summary>
    /// An object at (x, y) with a box 1 by 2, passed true, and one 0.5 s Animator state for each
    /// name in s.
    /// </summary>
    static GameObject Obj(float x, float y, params string[] s)
    {
        var go = Go("O", x, y);
        Box(go, 1, 2, true);
        var a = go.AddComponent<Animator>();
        foreach (var n in s)
            a.AddState(n, 0.5f);
        return go;
    }
    static string St(Component c) => c.GetComponent<Animator>().GetCurrentAnimatorClipInfo(0)[0].clip.name;
    static CallFunction[] F(Component c, string m) => new[] { new CallFunction { Target = c.gameObject, MethodName = m } };
    static Switch Sw(float x)
    {
        var go = Obj(x, 0, "On", "Off");
        var s = go.AddComponent<Switch>();
        s.animator = go.GetComponent<Animator>();
        s.SwitchedOnAnimation = "On";
        s.SwitchedOffAnimation = "Off";
        return s;
    }
    static Teleporter Tp(float x, float y = 0)
    {
        var t = Obj(x, y, "Idle", "Emit", "Recv").AddComponent<Teleporter>();
        t.PortalIdle = "Idle";
        t.TeleportEmissionAnimation = "Emit";
        t.TeleportReceptionAnimation = "Recv";
        t.EmissionDuration = t.ReceptionDuration = 0.5f;
        return t;
    }
    /// <summary>
    /// A phrase said by actor a, with no calls or animations. The default infinite Duration keeps
    /// it up until the Action button skips it.
    /// </summary>
    static P Ph(string s, P.baloonPosition a, float d = float.PositiveInfinity) => new P
    {
        PhraseInMainLanguage = s,
        Actor = a,
        Others = new P.config { Duration = d, ButtonToSkip = "Action", calls = new CallFunction[0], animations = new P.DialogAnimation[0] }
    };
    // Job 1: Door, a locked door and a used-up door.
    [Fact]
    public void DoorTogglesOnceUnlockedUpToItsMax()
    {
        Door d = null;
        Scene(() =>
        {
            Player();
            // The switch far off at x = 9 only receives the door's calls.
            var s = Sw(9);
            var go = Obj(0.5f, 0, "Open", "Closed");
            d = go.AddComponent<Door>();
            d.animator = go.GetComponent<Animator>();
            d.OpenDoorAnimation = "Open";
            d.ClosedDoorAnimation = "Closed";
            d.locked = true;
            d.maxTimesToOpen = 2;
            d.CallsWhenTheDoorHasBeenOpened = F(s, "Test");
            d.CallsWhenTheDoorHasBeenClosed = F(s, "Test2");
        });
        Engine.Run(0.1f);
        Assert.Equal("Closed", St(d));
        // A locked door ignores the press.
        Press();
        Assert.False(d.Openned);
        d.UnlockTheDoor();
        Press();
        Assert.Equal("Open", St(d));
        // The opening call runs only once the 0.5 s Open clip has ended: it has not run at 0.4 s,
        // but it has by 0.6 s.
        Engine.Run(0.4f);
        Assert.DoesNotContain(T1, Debug.Logs);
        Engine.Run(0.2f);
        Assert.Contains(T1, Debug.Logs);
        Press();
        Engine.Run(0.6f);
        Assert.Equal("Closed", St(d));
        Assert.Contains(T2, Debug.Logs);
        // After one opening and one closing with maxTimesToOpen = 2, the press no longer opens the
        // door.
        Press();
        Assert.False(d.Openned);
    }
    // Job 2: Switch.
    [Fact]
    public void SwitchTogglesUpToItsMaxAndIgnoresHits()
    {
        Switch s = null;
        Scene(() =>
        {
            Player();
            s = Sw(0.5f);
            s.CallWhenSwitchedOn = F(s, "Test");
            s.CallWhenSwitchedOff = F(s, "Test2");
            // This attack hitbox overlaps the switch, which must still read Off after 0.1 s.
            var h = Go("H", 1.2f);
            Box(h, 1, 1, true);
            h.AddComponent<Rigidbody2D>();
            h.AddComponent<EnemyAIAttackCollider>();
        });
        Engine.Run(0.1f);
        Assert.Equal("Off", St(s));
        // The clip changes on the press itself, while the call waits until the 0.5 s clip is over.
        Press();
        Assert.Equal("On", St(s));
        Assert.DoesNotContain(T1, Debug.Logs);
        Engine.Run(0.6f);
        Assert.Contains(T1, Debug.Logs);
        Press();
        Engine.Run(0.6f);
        Assert.Equal("Off", St(s));
        Assert.Contains(T2, Debug.Logs);
        Press();
        Assert.False(s.On);
    }
    // Job 3: Teleporter to a portal.
    [Fact]
    public void TeleporterSendsThePlayerToItsPortal()
    {
        CharacterController2D p = null;
        Teleporter a = null, b = null;
        Transform cam = null;
        Scene(() =>
        {
            p = Player();
            a = Tp(0.5f);
            a.ToAnotherPortal = b = Tp(20, 3);
            var c = Go("Cam");
            c.tag = "MainCamera";
            cam = c.AddComponent<Camera>().transform;
        });
        Engine.Run(0.1f);
        // The player is sent right at 8 units per second before the press. 0.3 s later, x still
        // lies between 0.2 and 0.49, so the emission holds the player near the portal.
        p.velocity = Vector2.right * 8;
        Press();
        Engine.Run(0.3f);
        Assert.True(p.rootMotion.CutsceneMode);
        Assert.Equal("Emit", St(a));
        Assert.InRange(p.transform.position.x, 0.2f, 0.49f);
        // By 0.6 s the 0.5 s emission is over. The player and the main camera sit on portal b, a
        // is back to Idle, and b plays Recv while the cutscene goes on.
        Engine.Run(0.3f);
        Assert.Equal(b.transform.position, p.transform.position);
        Assert.Equal(b.transform.position, cam.position);
        Assert.Equal("Idle", St(a));
        Assert.Equal("Recv", St(b));
        Assert.True(p.rootMotion.CutsceneMode);
        // After b's 0.5 s reception the player is released, still standing at b.
        Engine.Run(0.6f);
        Assert.False(p.rootMotion.CutsceneMode);
        Assert.Equal(b.transform.position, p.transform.position);
        Assert.Equal("Idle", St(b));
    }
    // Job 4: Teleporter to a scene.
    [Fact]
    public void TeleporterLoadsItsSceneAfterTheEmission()
    {
        // Registers an empty scene named Next for the teleporter to load.
        SceneManager.Register("Next", () => { });
        Scene(() =>
        {
            Player();
            Tp(0.5f).TeleportToScene = "Next";
        });
        // At timeScale 0.5, the first 0.6 s run amounts to 0.3 s of scaled time, under the 0.5 s
        // emission, and the second brings it to 0.6 s. The scene must change only after that, with
        // timeScale back at 1.
        Time.timeScale = 0.5f;
        Engine.Run(0.2f);
        Press();
        Engine.Run(0.6f);
        Assert.Equal("Level", SceneManager.GetActiveScene().name);
        Engine.Run(0.6f);
        Assert.Equal("Next", SceneManager.GetActiveScene().name);
        Assert.Equal(1, Time.timeScale);
    }
    // Job 5: DialogueBox.
    [Fact]
    public void DialogueBoxRunsItsPhrasesUntilThePlayerWalksAway()
    {
        CharacterController2D p = null;
        DialogueBox d = null;
        var av = Sprite.Create(null, default, default, 1);
        Scene(() =>
        {
            p = Player();
            var s = Sw(9);
            d = Obj(0.5f, 0, "Idle", "Talk").AddComponent<DialogueBox>();
            var t = Go("T");
            var g = d.General;
            g.Baloon = Go("B").transform;
            t.transform.SetParent(g.Baloon);
            g.TextUI = t.AddComponent<Text>();
            g.AvatarUI = t.AddComponent<Image>();
            g.MyBaloonOffset = g.PlayerBaloonOffset = Vector3.up;
            g.AutoDialog = g.lockPlayer = true;
            // A is said by the box for 0.5 s with an avatar, a call and the Talk clip. B belongs
            // to the player and C to X at (-3, 0); both last until skipped.
            var a = Ph("A", P.baloonPosition.me, 0.5f);
            a.Others.Avatar = av;
            a.Others.calls = F(s, "Test");
            a.Others.animations = new[] { new P.DialogAnimation { Name = "Talk" } };
            var c = Ph("C", P.baloonPosition.specify);
            c.SpecifiedActor = Go("X", -3).transform;
            d.dialogue = new DialogueBox.Dialogue { phrases = new[] { a, Ph("B", P.baloonPosition.player), c }, OnlyOneTime = true };
        });
        var tx = d.General.TextUI;
        var b = d.General.Baloon;
        Engine.Run(0.1f);
        Assert.Equal("A", tx.text);
        // The balloon sits at the box's (0.5, 0) plus MyBaloonOffset up. The call has logged T1,
        // and lockPlayer has put the player in cutscene mode.
        Assert.Equal(new Vector3(0.5f, 1, 0), b.position);
        Assert.Same(av, d.General.AvatarUI.sprite);
        Assert.Contains(T1, Debug.Logs);
        Assert.Equal("Talk", St(d));
        Assert.True(p.rootMotion.CutsceneMode);
        Engine.Run(0.7f);
        // A's 0.5 s is over, so B shows at the player's origin plus up, with a negative x scale
        // that flips the balloon.
        Assert.Equal("B", tx.text);
        Assert.Equal(Vector3.up, b.position);
        Assert.True(b.localScale.x < 0);
        // Holding Action for one 0.03 s frame skips B, which has no time limit.
        UnityEngine.Input.SetButton("Action", true);
        Engine.Frame(0.03f);
        UnityEngine.Input.SetButton("Action", false);
        Engine.Run(0.1f);
        Assert.Equal("C", tx.text);
        // C's balloon sits on X itself with no offset and is not flipped.
        Assert.Equal(new Vector3(-3, 0, 0), b.position);
        Assert.True(b.localScale.x > 0);
        // Walking away hides the balloon, stops the dialogue and ends the cutscene.
        p.transform.position = new Vector3(10, 0, 0);
        Engine.Run(0.5f);
        Assert.False(b.gameObject.activeSelf || d.running || p.rootMotion.CutsceneMode);
        // OnlyOneTime keeps the dialogue from restarting on return, so the text stays C.
        p.transform.position = Vector3.zero;
        Engine.Run(0.1f);
        Assert.Equal("C", tx.text);
    }
    // Job 5: walking past a dialogue box without talking leaves nothing to actuate.
    [Fact]
    public void LeavingAnUnusedDialogueBoxClearsTheActivator()
    {
        CharacterController2D p = null;
        Scene(() =>
        {
            p = Player();
            // A box with only a balloon: standing by it sets the player's Activator, and moving 10
            // units away must clear it.
            Obj(0.5f, 0).AddComponent<DialogueBox>().General.Baloon = Go("B").transform;
        });
        Engine.Run(0.1f);
        Assert.NotNull(p.Activator);
        p.transform.position = new Vector3(10, 0, 0);
        Engine.Run(0.1f);
        Assert.Null(p.Activator);
    }
    // Job 6: AllDialoguesClass, an unknown dialogue id.
    [Fact]
    public void AllDialoguesLoadsClonesOrCreatesEntries()
    {
        // An empty level; its scene name, Level, is written into the entries created later.
        Scene(() => { });
        var a = ScriptableObject.CreateInstance<AllDialoguesClass>();
        a.OtherLanguages = new[] { "English" };
        a.DefaultLanguage = "English";
        var x = new AllDialoguesClass.DialogueBoxInfo(true) { UniqueId = "x" };
        var y = new AllDialoguesClass.DialogueBoxInfo(true) { UniqueId = "y", Scene = "Old" };
        y.Dialogue.phrases = new[] { Ph("A", P.baloonPosition.me) };
        a.DialogueBoxesInfos = new[] { x, y };
        // Registered under AllDialogues, the asset is what AllDialoguesClass.instance returns.
        Resources.Register("AllDialogues", a);
        Assert.Same(a, AllDialoguesClass.instance);
        Assert.Equal("English", a.CurrentLanguage);
        Assert.Equal(0, AllDialoguesClass.currentLangIndex);
        // x, with no Scene assigned here, comes back as the same object.
        Assert.Same(x, a.LoadDialogues("x"));
        // y belongs to scene Old, so loading it in Level yields a copy c appended to the list; the
        // unknown id z then appends a new entry n.
        var c = a.LoadDialogues("y");
        Engine.Frame(2200);
        var n = a.LoadDialogues("z");
        Assert.Equal(new[] { x, y, c, n }, a.DialogueBoxesInfos);
        // The copy has its own Dialogue and phrases array, holding phrases equal element by
        // element.
        Assert.NotSame(y.Dialogue, c.Dialogue);
        Assert.NotSame(y.Dialogue.phrases, c.Dialogue.phrases);
        Assert.Equal(y.Dialogue.phrases, c.Dialogue.phrases);
        Assert.All(new[] { c, n }, e => Assert.Equal("Level", e.Scene));
        // The copy and the new entry get ids other than the ones asked for.
        Assert.DoesNotContain(a.DialogueBoxesInfos[2..], e => e.UniqueId == "y" || e.UniqueId == "z");
    }
}
