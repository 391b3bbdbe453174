/*
 * Scene tests for level objects: moving platforms, springs, a pushable box, TNT, a secret area,
 * scene restarts, the level map, tips and text pop-ups. Each test builds its objects inside a
 * Scene callback, advances simulated time with Engine.Run or Engine.Frame, and then checks
 * positions, colours, flags or counts. Scene callbacks run again on every scene reload, so the
 * restart test counts loads in them. Helpers inherited from World build players and boxes. The
 * Area helper gives several tests a shared volume for the player to step into.
 */
using DrareTor;
using UnityEngine;
using UnityEngine.Tilemaps;
using UnityEngine.UI;
using Xunit;

public class LevelTests : World
{
    /// <summary>
    /// Builds a box one unit high and w wide for the Springs, SecretGridArea and ShowTip tests to
    /// use as the region the player enters.
    /// </summary>
    static GameObject Area(float w = 1)
    {
        var go = Go("Area");
        Box(go, w, 1, true);
        return go;
    }
    // Job 22: MovePlatform.
    [Fact]
    public void MovePlatformCarriesThePlayer()
    {
        CharacterController2D p = null;
        Scene(() =>
        {
            p = Player(0, 1);
            var go = Go("Platform");
            Box(go, 2);
            var m = go.AddComponent<MovePlatform>();
            m.pointA = Go("A").transform;
            m.pointB = Go("B", 4).transform;
            // At speed 2 the platform covers the four units from A to B in two seconds.
            Set(m, "speed", 2f);
        });
        // After one second the carried player has moved with the platform to about x = 2.
        Engine.Run(1);
        Assert.Equal(2, p.transform.position.x, 1);
        // By 2.5 seconds in total the platform has reached B at x = 4 and turned back, so the
        // player sits near 2.8, not 5.
        Engine.Run(1.5f);
        Assert.Equal(2.8f, p.transform.position.x, 1);
    }
    // Job 23: MovingPlatform_.
    [Fact]
    public void MovingPlatformStopsOnLastNode()
    {
        MovingPlatform_ m = null;
        WalkerBase w = null;
        Scene(() =>
        {
            var a = Go("W", 0, 1, 8);
            Box(a);
            a.AddComponent<Rigidbody2D>();
            w = a.AddComponent<WalkerBase>();
            // The walker is layer 8, matching PlayerLayer below; CutsceneMode keeps it from
            // walking on its own while it rides.
            w.rootMotion.CutsceneMode = true;
            var go = Go("P");
            Box(go, 4);
            go.AddComponent<Rigidbody2D>();
            m = go.AddComponent<MovingPlatform_>();
            m.Nodes = new[] { Vector3.zero, new Vector3(2, 0, 0) };
            m.StartNow = m.DisableOnLastNode = true;
            m.PlayerLayer = 1 << 8;
            // PausePlatform runs when the platform disables itself at the last node, which sets
            // the pausePlatform flag checked at the end.
            m.CallOnDisable = new[] { new CallFunction { Target = go, MethodName = "PausePlatform" } };
        });
        Engine.Run(0.2f);
        // After 0.2 s the walker standing on the platform has it as its MovingPlatform.
        Assert.Same(m, w.MovingPlatform);
        Engine.Run(1);
        // The platform stops at the second node (x = 2), allowing a small overshoot of 0.11.
        Assert.InRange(m.transform.position.x, 2, 2.11f);
        Assert.True(m.pausePlatform);
    }
    // Job 24: Springs.
    [Fact]
    public void SpringSqueezesAndThrowsThePlayerUp()
    {
        CharacterController2D p = null;
        Springs s = null;
        Scene(() =>
        {
            p = Player(0, 0.5f);
            var go = Area();
            s = go.AddComponent<Springs>();
            s.Sprite = Go("S").transform;
            s.ReleasedPoint = Go("R", 0, 1).transform;
            s.PressedPoint = Go("P").transform;
        });
        // Within 0.1 s the player resting on the spring squeezes the sprite (y scale below 1) and
        // is already moving upward.
        Engine.Run(0.1f);
        Assert.True(s.Sprite.localScale.y < 1 && p.velocity.y > 0);
        // Lifting the player out of the area lets the spring spring back to full scale, while the
        // player keeps the launch speed of 50.
        p.transform.position += Vector3.up * 5;
        Engine.Run(2);
        Assert.Equal(50, p.velocity.y);
        Assert.Equal(1, s.Sprite.localScale.y);
    }
    // Job 25: DragableBox.
    [Fact]
    public void DragableBoxFreesXWhenPushedLongEnough()
    {
        DragableBox b = null;
        Scene(() =>
        {
            // A slow walk speed keeps the player pressing against the box instead of passing it.
            Player(1).walk.WalkSpeed = 0.1f;
            var go = Go("Box");
            Box(go);
            b = go.AddComponent<DragableBox>();
            b.rb = go.AddComponent<Rigidbody2D>();
            b.an = go.AddComponent<Animator>();
            b.playerlayer = 1 << 8;
            b.pressedByPlayer = new TempBool();
            b.Delay = 0.5f;
        });
        UnityEngine.Input.SetAxis("Horizontal", -1);
        // At 0.3 s the push is shorter than Delay (0.5), so X stays frozen.
        Engine.Run(0.3f);
        Assert.Equal(RigidbodyConstraints2D.FreezePositionX | RigidbodyConstraints2D.FreezeRotation, b.rb.constraints);
        // At 0.8 s the push has lasted past Delay: X is unfrozen, the box faces left (scale.x -1)
        // and the dragging animation flag is on.
        Engine.Run(0.5f);
        Assert.Equal(RigidbodyConstraints2D.FreezeRotation, b.rb.constraints);
        Assert.Equal(-1, b.transform.localScale.x);
        Assert.True(b.an.GetBool("dragging"));
    }
    // Job 26: TNT.
    [Fact]
    public void TntExplodesAfterItsTime()
    {
        TNT t = null;
        Scene(() =>
        {
            t = Go("TNT", 3, 2).AddComponent<TNT>();
            var boom = Go("Boom");
            boom.AddComponent<SpriteRenderer>();
            // The template registered with MakePrefab is not found by FindObjectOfType, so the
            // null check at 0.9 s only passes while no explosion has been spawned.
            t.ExplosionObject = Engine.MakePrefab(boom);
            t.sfxExplosion = new[] { new AudioClip("Bang", 1) };
            t.TimeToExplode = 1;
        });
        Engine.Run(0.9f);
        Assert.Null(Object.FindObjectOfType<SpriteRenderer>());
        Engine.Run(0.2f);
        // After 1.1 s the TNT has destroyed itself, played its clip and spawned the explosion at
        // its own position (3, 2).
        Assert.True(t == null);
        Assert.Equal("Bang", AudioSource.Played[0].clip.name);
        Assert.Equal(new Vector3(3, 2, 0), Object.FindObjectOfType<SpriteRenderer>().transform.position);
    }
    // Job 27: SecretGridArea.
    [Fact]
    public void SecretAreaFadesWhilePlayerInside()
    {
        CharacterController2D p = null;
        Tilemap t = null;
        Scene(() =>
        {
            p = Player(5);
            var go = Area();
            t = go.AddComponent<Tilemap>();
            // The half-transparent start shows that the first frame raises alpha to 1 while the
            // player is away at x = 5.
            t.color = new Color(1, 1, 1, 0.5f);
            var s = go.AddComponent<SecretGridArea>();
            s.tilemap = t;
            s.playerLayer = 1 << 8;
        });
        Engine.Frame();
        Assert.Equal(1, t.color.a);
        p.transform.position = Vector3.zero;
        Engine.Run(1);
        // With the player inside for a second the tilemap fades to alpha 0.3, then returns to 1
        // once the player leaves.
        Assert.Equal(0.3f, t.color.a);
        p.transform.position = Vector3.right * 5;
        Engine.Run(1);
        Assert.Equal(1, t.color.a);
    }
    // Job 28: RestartsWhenitFallsIntoTheAbyss / RestartGameObjectWasDestroyed.
    [Fact]
    public void SceneReloadsOnFallOrLostObject()
    {
        // Counts scene loads; Scene reruns this callback on every reload.
        int n = 0;
        GameObject o = null;
        Scene(() =>
        {
            n++;
            o = Go("Observed");
            Go("W").AddComponent<RestartGameObjectWasDestroyed>().Observed = o;
            var b = Go("Body");
            b.AddComponent<RestartsWhenitFallsIntoTheAbyss>();
            // Only the first load gets a falling body, so later loads can be restarted only by
            // losing the observed object.
            if (n == 1)
                b.AddComponent<Rigidbody2D>().velocity = new Vector2(0, -60);
        });
        // Falling at 60 units/s the body has not triggered a reload after 0.3 s but has after 0.4
        // s.
        Engine.Run(0.3f);
        Assert.Equal(1, n);
        Engine.Run(0.1f);
        Assert.Equal(2, n);
        Engine.Run(0.5f);
        // Destroying the observed object must reload the scene within 0.04 s.
        Object.Destroy(o);
        Engine.Run(0.04f);
        Assert.Equal(3, n);
    }
    // Job 29: LevelMap.
    [Fact]
    public void LevelMapDrawsTilesAndClearsExploredShadow()
    {
        CharacterController2D p = null;
        LevelMap m = null;
        PausePanel pp = null;
        Color b = Color.red, a = Color.white, s = new Color(0, 0, 0, 0.5f);
        Scene(() =>
        {
            p = Player(0.5f, 0.5f);
            Go("GM").AddComponent<GameManager>();
            var t = Go("Main").AddComponent<Tilemap>();
            var o = Go("Other").AddComponent<Tilemap>();
            t.SetTile(new Vector3Int(), new Tile());
            t.SetTile(new Vector3Int(3, 3, 0), new Tile());
            // The cell at (1, 0) comes only from the other tilemap, so a block pixel there shows
            // other tilemaps are drawn into the map too.
            o.SetTile(new Vector3Int(1, 0, 0), new Tile());
            var go = Go("Map");
            m = go.AddComponent<LevelMap>();
            m.MainTilemap = t;
            m.OtherTilemaps = new[] { o };
            m.MapImageUI = go.AddComponent<Image>();
            m.ShadowOverMapUI = Go("Shadow").AddComponent<Image>();
            m.BlockColor = b;
            m.AirColor = a;
            m.ShadowMapColor = s;
            m.ViewSpaceSize = new Vector2Int(2, 2);
            var ui = Go("Pause");
            ui.AddComponent<RectTransform>();
            pp = ui.AddComponent<PausePanel>();
            pp.levelMap = m;
        });
        Engine.Frame();
        Assert.Equal(b, m.mapTexture.GetPixel(1, 0));
        Assert.Equal(a, m.mapTexture.GetPixel(2, 0));
        // Moving the player to cell (3, 3) must not yet clear shadow at (1, 1), which lies outside
        // the 2 by 2 view.
        p.transform.position = new Vector3(3.5f, 3.5f, 0);
        Engine.Frame();
        Assert.Equal(s, m.ShadowMapTexture.GetPixel(1, 1));
        // Opening the pause panel applies the explored area: cell (2, 2) near the player turns
        // fully transparent while (1, 1) keeps the shadow colour.
        pp.Call();
        Assert.Equal(new Color(), m.ShadowMapTexture.GetPixel(2, 2));
        Assert.Equal(s, m.ShadowMapTexture.GetPixel(1, 1));
    }
    // Job 30: ShowTip.
    [Fact]
    public void TipFadesInWhilePlayerInside()
    {
        CharacterController2D p = null;
        CanvasGroup g = null;
        Scene(() =>
        {
            p = Player(5);
            var go = Area();
            g = go.AddComponent<CanvasGroup>();
            go.AddComponent<ShowTip>().canvasGroup = g;
        });
        Engine.Frame();
        Assert.Equal(0, g.alpha);
        p.transform.position = Vector3.zero;
        Engine.Run(1);
        // One second inside fades the tip almost fully in; one second outside fades it almost
        // fully out.
        Assert.True(g.alpha > 0.99f);
        p.transform.position = Vector3.right * 5;
        Engine.Run(1);
        Assert.True(g.alpha < 0.01f);
    }
    // Job 31: TextPopUp.Create.
    [Fact]
    public void TextPopUpRisesFadesAndIsReused()
    {
        GameObject pre = null;
        Scene(() =>
        {
            pre = Go("Pop");
            var t = pre.AddComponent<TextPopUp>();
            t.textMeshs = new[] { pre.AddComponent<TextMesh>() };
            t.Duration = 1;
            // Registering pre as a prefab lets Create spawn copies of it.
            Engine.MakePrefab(pre);
        });
        TextPopUp.Create(pre, new Vector3(1, 2, 0), "+5");
        var p = Object.FindObjectOfType<TextPopUp>();
        var tm = p.GetComponent<TextMesh>();
        Assert.Equal("+5", tm.text);
        Engine.Run(0.5f);
        // Halfway through Duration 1 the pop-up has risen 0.9 from y = 2 and its text alpha is
        // down to 0.5.
        Assert.Equal(2.9f, p.transform.position.y, 2);
        Assert.Equal(0.5f, tm.color.a, 1);
        // Past Duration the pop-up is deactivated, not destroyed, so the next Create can reuse
        // that same instance.
        Engine.Run(0.6f);
        Assert.False(p.gameObject.activeSelf);
        TextPopUp.Create(pre, Vector3.zero, "+1");
        Assert.Same(p, Object.FindObjectOfType<TextPopUp>());
    }
}
