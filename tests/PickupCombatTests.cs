/*
 * Tests for pickups and combat: coins, mana potions, splitting coins, loot drops, attack
 * colliders, tag changes, a boomerang and the player's death and revival. Helpers build a coin, a
 * hit-effect prefab, a victim character and a mana potion, and FxAt finds where an effect was
 * spawned. Each test builds a scene, advances simulated time and checks counters, velocities,
 * positions and destroyed objects.
 */
using System.Linq;
using Cinemachine;
using DrareTor;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using L = LotInstantiator.Vacancy.CandidateItem;

public class PickupCombatTests : World
{
    /// <summary>
    /// Builds a coin named "C" plus its value at x, with a body and a "ding" clip. When pre is set
    /// it is registered as a prefab for spawners to copy.
    /// </summary>
    static Coin Coin(float v, float x = 0, bool pre = false)
    {
        var go = Go("C" + v, x);
        Box(go, 1, 1, true);
        go.AddComponent<Rigidbody2D>();
        var c = go.AddComponent<Coin>();
        c.Value = v;
        c.Sfx = new AudioClip("ding", 1);
        if (pre)
            Engine.MakePrefab(go);
        return c;
    }
    /// <summary>
    /// Hit and collection effects are prefabs marked by a CoroutineRunner, so FxAt can find the
    /// spawned copy.
    /// </summary>
    static GameObject Fx() => Engine.MakePrefab(Go("Fx").AddComponent<CoroutineRunner>().gameObject);
    static Vector3 FxAt() => Object.FindObjectOfType<CoroutineRunner>().transform.position;
    static CharacterBase Victim(float x)
    {
        var go = Go("V", x, 0, 9);
        Box(go);
        go.AddComponent<Rigidbody2D>();
        return go.AddComponent<CharacterBase>();
    }
    static ManaPotion Potion(float v, float x)
    {
        var go = Go("P", x);
        Box(go, 1, 1, true);
        var m = go.AddComponent<ManaPotion>();
        m.Value = v;
        // 1 << 8 is the mask for layer 8.
        m.layer = 1 << 8;
        return m;
    }
    // Job 7: Item (and Coin).
    [Fact]
    public void CoinIsCollected()
    {
        CharacterController2D p = null;
        Coin c = null;
        Scene(() =>
        {
            p = Player(-5);
            c = Coin(5, 2);
            c.CollectionEffect = Fx();
        });
        // Waiting 0.6 s before touching matters: an item touched before it is collectible is never
        // taken, as the next test shows.
        Engine.Run(0.6f);
        p.transform.position = new Vector3(2, 0);
        Engine.Run(0.1f);
        Assert.False(c.gameObject.activeSelf);
        Assert.Equal(5, GoldCounter.Value);
        Assert.Equal("ding", AudioSource.Played.Single().clip.name);
        // The effect spawns where the coin was, at x = 2, and the clip plays exactly once.
        Assert.Equal(2, FxAt().x);
    }
    // Job 7: an item touched before it is collectible stays.
    [Fact]
    public void ItemTouchedTooSoonStays()
    {
        Coin c = null;
        Scene(() =>
        {
            Player();
            c = Coin(5);
        });
        // The player overlaps the coin from the very start and still has not taken it a second
        // later.
        Engine.Run(1);
        Assert.True(c.gameObject.activeSelf);
        Assert.Equal(0, GoldCounter.Value);
    }
    // Job 8: ManaPotion.
    [Fact]
    public void ManaPotionRaisesManaUpToMax()
    {
        CharacterController2D p = null;
        ManaPotion m = null;
        Scene(() =>
        {
            p = Player();
            p.mana._Mana = 20;
            m = Potion(30, 0);
            Potion(60, 5);
        });
        Engine.Run(0.1f);
        // 20 + 30 = 50, and the used potion is destroyed.
        Assert.Equal(50, p.mana._Mana);
        Assert.True(m == null);
        p.transform.position = new Vector3(5, 0);
        Engine.Run(0.1f);
        // 50 + 60 would be 110, but mana stops at 100.
        Assert.Equal(100, p.mana._Mana);
    }
    // Job 9: DivisibleCoin.
    [Fact]
    public void DivisibleCoinSplitsIntoThrownCoins()
    {
        // A fixed seed makes the random split and velocities repeatable.
        Random.InitState(1);
        DivisibleCoin d = null;
        Scene(() =>
        {
            d = Go("D").AddComponent<DivisibleCoin>();
            d.Value = 7;
            d.MinVelocity = new Vector2(-1, 2);
            d.MaxVelocity = new Vector2(1, 3);
            d.cointTypes = new[] { new DivisibleCoin.coinType { Value = 1, Prefab = Coin(1, 0, true) }, new DivisibleCoin.coinType { Value = 5, Prefab = Coin(5, 0, true) } };
        });
        Engine.Frame();
        var cs = Object.FindObjectsOfType<Coin>();
        // The spawned coins of values 1 and 5 add up to exactly 7; the prefab templates are not
        // counted.
        Assert.Equal(7, cs.Sum(c => c.Value));
        Assert.All(cs, c =>
        {
            var v = c.GetComponent<Rigidbody2D>().velocity;
            Assert.InRange(v.x, -1, 1);
            Assert.InRange(v.y, 2, 3);
        });
        // The divisible coin is destroyed once it has split.
        Assert.True(d == null);
    }
    // Job 10: LotInstantiator.InstantiateRandomLots.
    [Fact]
    public void LotsSpawnFirstFittingCandidate()
    {
        CharacterController2D p = null;
        LotInstantiator l = null;
        Scene(() =>
        {
            p = Player();
            // GoldMultiplier 2 doubles the value of gold that is spawned.
            Go("GM").AddComponent<GameManager>().GoldMultiplier = 2;
            l = Go("L", 3).AddComponent<LotInstantiator>();
            l.InstantiationPoint = l.transform;
            l.MinVelocity = l.MaxVelocity = new Vector2(1, 2);
            l.Vacancies = new[] { new LotInstantiator.Vacancy { candidateItem = new[] { new L { Item = Coin(0, 0, true).gameObject, RelativeToLife = true, MaxLifeRange = 50 }, new L { Item = Coin(1, 0, true).gameObject, MinValueRange = 3, MaxValueRange = 4 } } } };
        });
        // Only one coin spawns, from the second candidate. The expected 6 is its minimum value 3
        // doubled, and since MinVelocity equals MaxVelocity the velocity is exactly (1, 2).
        l.InstantiateRandomLots(p);
        var c = Object.FindObjectsOfType<Coin>().Single();
        Assert.Equal("C1(Clone)", c.name);
        Assert.Equal(6, c.Value);
        Assert.Equal(new Vector2(1, 2), c.GetComponent<Rigidbody2D>().velocity);
        Assert.Equal(3, c.transform.position.x);
    }
    // Job 11: AttackCollider.
    [Fact]
    public void CriticalHitKillsAndRewardsItsCharacter()
    {
        CharacterBase v = null, me = null;
        Transform cam = null;
        Scene(() =>
        {
            Go("GM").AddComponent<GameManager>().LuckyMultiplier = 2;
            cam = Go("Cam", 0, 5).AddComponent<CinemachineShakeCurve>().transform;
            me = Go("Me", -3).AddComponent<CharacterBase>();
            var go = Go("Atk");
            go.transform.SetParent(me.transform);
            Box(go, 1, 1, true);
            var a = go.AddComponent<AttackCollider>();
            a.HitEffect = Fx();
            a.AddDamage = 5;
            // The critical hit expected below pushes the victim by DragForce, adds stun, and
            // shakes the camera with a curve that is a constant 1.
            a.critical = new AttackCollider.Critical { enable = true, Probability = 50, DragForce = new Vector2(4, 1), AdditionalStun = 1, ShakeCurve = new AnimationCurve(new Keyframe(0, 1), new Keyframe(1, 1)) };
            v = Victim(0.8f);
            v.damage.life = 30;
            v.Experience = 7;
        });
        Engine.Run(0.1f);
        // The critical hit kills the 30-life victim and hands its 7 experience to the attacker.
        Assert.Equal(0, v.damage.life);
        Assert.Equal(new Vector2(4, 1), v.velocity);
        Assert.True(v.StunExpirationTime > 1);
        Assert.Equal(7, me.Experience);
        Assert.Equal(0.3f, FxAt().x, 3);
        // The shake lifts the camera from y = 5 to 6.
        Assert.Equal(6, cam.position.y, 3);
    }
    // Job 12: AttackColliderTagChanger.ChangeTag.
    [Fact]
    public void TagChangerSetsAndClearsFlags()
    {
        AttackColliderTagChanger t = null;
        Scene(() =>
        {
            var go = Go("A");
            t = go.AddComponent<AttackColliderTagChanger>();
            t.attackCollider = go.AddComponent<AttackCollider>();
            t.attackCollider.flags.Add("Old");
        });
        t.ChangeTag("Fire");
        // A new tag replaces the old flags instead of adding to them.
        Assert.Equal(new[] { "Fire" }, t.attackCollider.flags);
        t.ChangeTag("");
        Assert.Empty(t.attackCollider.flags);
    }
    // Job 13: Boomerang.
    [Fact]
    public void BoomerangFliesWaitsAndReturns()
    {
        Boomerang b = null;
        CharacterBase v = null;
        Scene(() =>
        {
            var go = Go("B", 1);
            // A negative x scale makes it fly left: from x = 1 over a distance of 4, it ends at x
            // = -3.
            go.transform.localScale = new Vector3(-1, 1, 1);
            Box(go, 1, 1, true);
            b = go.AddComponent<Boomerang>();
            b.rb = go.AddComponent<Rigidbody2D>();
            b.GoingCurve = b.BackingCurve = new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1));
            b.DistanceToBeTraveled = 4;
            b.TravelDuration = 0.5f;
            b.WaitingTimeToReturn = 1;
            v = Victim(-3);
        });
        Engine.Run(0.45f);
        // At 0.45 s of the 0.5 s trip it is just short of -3; by 0.6 s it has arrived and turned
        // on MultiHit.
        Assert.InRange(b.transform.position.x, -2.8f, -2.6f);
        Engine.Run(0.15f);
        Assert.Equal(-3, b.transform.position.x, 3);
        Assert.True(b.MultiHit);
        Engine.Run(1);
        // While it waits over the victim it deals damage, then heads back, and it is destroyed by
        // 2.1 s.
        Assert.True(v.damage.life < 80);
        Assert.InRange(b.transform.position.x, -2.5f, 0.5f);
        Engine.Run(0.5f);
        Assert.True(b == null);
    }
    // Job 14: Character damage, death, RevivePanel and RessurectTouch.
    [Fact]
    public void PlayerKilledRevivesAtCheckpoint()
    {
        PlayerPrefs.SetInt("Gems", 10);
        CharacterController2D p = null;
        RevivePanel r = null;
        Scene(() =>
        {
            p = Player();
            p.damage.life = 10;
            Box(Go("Cp"), 1, 1, true).gameObject.AddComponent<RessurectTouch>();
            Go("GM").AddComponent<GameManager>();
            Go("Gems").AddComponent<GemCounter>();
            var go = Go("Panel");
            go.AddComponent<RectTransform>();
            r = go.AddComponent<RevivePanel>();
            r.QuestonUIText = go.AddComponent<Text>();
            var a = Go("Atk", 5);
            Box(a, 1, 1, true);
            a.AddComponent<EnemyAIAttackCollider>().DragForce = new Vector2(3, 2);
        });
        // The first 0.1 s lets the player, who starts at the origin, touch the checkpoint there.
        Engine.Run(0.1f);
        p.transform.position = new Vector3(4.8f, 0);
        Engine.Run(0.1f);
        Assert.True(p.dead && p.stunned);
        // Approaching from the left flips the attack's DragForce (3, 2) to (-3, 2), pushing the
        // player away.
        Assert.Equal(new Vector2(-3, 2), p.velocity);
        Assert.Contains("10 gems", r.QuestonUIText.text);
        // Reviving takes effect at once: the player is alive again at the checkpoint with life
        // 100.
        r.ReviveFromCheckPoint();
        Assert.False(p.dead);
        Assert.Equal(Vector3.zero, p.transform.position);
        Assert.Equal(100, p.damage.life);
    }
}
