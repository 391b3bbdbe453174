/*
 * Runs xUnit checks on the store, ad and utility components, each inside the fresh world that the
 * World base sets up. A test builds its objects through Scene, moves time with Engine.Frame or
 * Engine.Run, and then checks Debug.Logs, the on-screen Text, PlayerPrefs or the recorded lines
 * and vertices. Shop prepares the store tests: it resets Purchaser's static interface fields and
 * registers the dialog and purchaser prefabs. Pay acts as the store controller and extension
 * provider. It sends a purchase straight back to its listener, so a purchase finishes inside the
 * Buy call.
 */
using System.Linq;
using System.Reflection;
using System.Threading;
using TalnoVia;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class StoreUtilityTests : World
{
    /// <summary>
    /// Each string must match a whole entry in Debug.Logs; the order of the entries is not checked.
    /// </summary>
    static void Logged(params string[] s)
    {
        foreach (var l in s)
            Assert.Contains(l, Debug.Logs);
    }

    /// <summary>
    /// Passes when any Text found in the scene has exactly this string, which is how the messages
    /// of the dialog made by Shop are checked.
    /// </summary>
    static void Shown(string s) => Assert.Contains(s, Object.FindObjectsOfType<Text>().Select(t => t.text));

    static Text T(GameObject c)
    {
        var t = c.AddComponent<Text>();
        // The "--" placeholder lets a test tell a price that was written from a label that was
        // never touched.
        t.text = "--";
        return t;
    }

    static GameObject Shop()
    {
        // Static fields outlive the test instance, so clearing every interface-typed one makes
        // each test start with no store controller or extension left over from an earlier test.
        foreach (var f in typeof(Purchaser).GetFields(BindingFlags.Static | BindingFlags.NonPublic))
            if (f.FieldType.IsInterface)
                f.SetValue(null, null);
        var g = Go("Dialog");
        g.AddComponent<RectTransform>();
        var d = g.AddComponent<DisplayDialog>();
        d.messageText = g.AddComponent<Text>();
        // The OK, Yes and No buttons are one shared child object, so any button a dialog uses
        // exists.
        d.OKButton = d.YesButton = d.NoButton = Go("B");
        d.OKButton.transform.SetParent(g.transform);
        // Code that loads "DisplayDialogPrefab" through Resources gets a copy of this dialog,
        // whose messageText is what Shown finds.
        Resources.Register("DisplayDialogPrefab", Engine.MakePrefab(g));
        Resources.Register("PurchaserPrefab", Engine.MakePrefab(Go("P").AddComponent<Purchaser>().gameObject));
        // Callers add the buy components to this canvas, and RestorePurchases is given its Canvas.
        var c = Go("Canvas");
        c.AddComponent<Canvas>();
        return c;
    }

    static GameObject Cam()
    {
        var c = Go("Cam");
        // The MainCamera tag is what lets Camera.main find this object.
        c.tag = "MainCamera";
        c.AddComponent<Camera>();
        return c;
    }

    class Pay : IStoreController, IExtensionProvider
    {
        public IStoreListener L;
        public ProductCollection products { get; set; }
        /// <summary>
        /// ProcessPurchase runs synchronously here, so the PlayerPrefs asserts that follow Buy need
        /// no extra frame.
        /// </summary>
        public void InitiatePurchase(Product p) => L.ProcessPurchase(new PurchaseEventArgs(p));
        /// <summary>
        /// Returns null for every extension, so the purchaser gets no platform-specific extension.
        /// </summary>
        public E GetExtension<E>() where E : IStoreExtension => default;
    }

    public class P
    {
        public int[] A { get; set; }
        public int[] N { get; set; }
        public string S { get; set; }
        /// <summary>
        /// L has no setter. The clone test sets A and leaves N null, so it checks both a copied
        /// array and a null that stays null.
        /// </summary>
        public int L => A.Length;
    }

    // Job 48: AdmobManager.
    [Fact]
    public void AdsLoadShowRewardAndCloseOnUnload()
    {
        AdmobManager m = null;
        Scene(() => m = Go("Ads").AddComponent<AdmobManager>());
        Engine.Frame();
        double got = 0, got2 = 0;
        // A frame between the two shows gives the second rewarded video time to load; each
        // callback must add the reward of 1 exactly once.
        Assert.True(m.ShowRewardedVideo((s, r) => got += r.Amount));
        Engine.Frame();
        Assert.True(m.ShowRewardedVideo((s, r) => got2 += r.Amount));
        Assert.Equal((1.0, 1.0), (got, got2));
        Assert.Equal(2, Debug.Logs.Count(l => l.StartsWith("HandleRewardBasedVideoRewarded")));
        m.ShowBanner();
        m.ShowIntersticial();
        // Keeping the manager across the load lets the test see how it reacts when scene "Level"
        // unloads.
        Object.DontDestroyOnLoad(m.gameObject);
        SceneManager.LoadScene("Other");
        Logged("bannerView estava carregado", "estava carregado o intersticial", "Fechando os banners da cena Level", "intersticial destruido");
        Engine.Frame();
        m.ShowIntersticial();
        Assert.Equal(2, Debug.Logs.Count(l => l == "estava carregado o intersticial"));
        // Once the manager is destroyed, switching from A to B must not log closing banners for A,
        // so its unload handling has to stop with it.
        Object.Destroy(m.gameObject);
        Engine.Frame();
        SceneManager.LoadScene("A");
        SceneManager.LoadScene("B");
        Assert.DoesNotContain("Fechando os banners da cena A", Debug.Logs);
    }

    // Job 48: an empty ad unit id fails to load; with noads no banner is requested.
    [Fact]
    public void EmptyAdUnitFailsToLoad()
    {
        // Set before the scene loads, so the manager already reads noads at startup.
        PlayerPrefs.SetInt("noads", 1);
        Scene(() => Set(Go("Ads").AddComponent<AdmobManager>(), "AndroidAdIDs", new AdmobManager.PlatformAdUnit { rewardedVideoID = "" }));
        Engine.Frame();
        Logged("Reward Based Video Failed To Load event received with message: Ad unit id is empty");
        Assert.DoesNotContain("RequestBanner", Debug.Logs);
    }

    // Job 49: Purchaser with the unpaid store.
    [Fact]
    public void StorePricesAndUnpaidPurchase()
    {
        GameObject c = null;
        BuyNoAds n = null;
        BuyCredits k = null;
        // These prices feed the test store, so the labels should read 2 and 1 formatted as
        // currency in the current culture.
        UnityPurchasing.Prices["noads"] = 2;
        UnityPurchasing.Prices["gems"] = 1;
        Scene(() =>
        {
            Go("P").AddComponent<Purchaser>();
            c = Shop();
            n = c.AddComponent<BuyNoAds>();
            n.productID = "noads";
            n.text = T(c);
            k = c.AddComponent<BuyCredits>();
            k.productID = "gems";
            k.precoUIText = T(c);
        });
        Engine.Run(0.1f);
        Assert.Equal("USD " + 2m.ToString("c2"), n.text.text);
        Assert.Equal("USD " + 1m.ToString("c2"), k.precoUIText.text);
        k.Buy();
        Engine.Frame();
        // The store in this test does not pay, so Buy ends in the failure dialog.
        Shown("Purchase Failed !");
        Purchaser.instance.BuySubscription();
        Shown("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase.");
        Purchaser.instance.RestorePurchases(c.GetComponent<Canvas>());
        Shown("RestorePurchases FAIL. Not supported on this platform. Current = LinuxPlayer");
    }

    // Job 49: a paying store: noads from its receipt, ProcessPurchase runs the item's success action; DemoInventory.Fulfill.
    [Fact]
    public void PaidPurchaseRunsSuccessAction()
    {
        BuyItem b = null;
        Scene(() =>
        {
            var c = Shop();
            c.AddComponent<Button>();
            b = c.AddComponent<BuyItem>();
            b.productID = b.registerName = "sword";
            b.Duration = 3;
            b.ProductType = ProductType.NonConsumable;
            b.text = T(c);
        });
        Engine.Run(0.1f);
        // The fourth Product argument marks noads as already having a receipt, which is what
        // should set the noads pref.
        var s = new Pay { L = Purchaser.instance, products = new ProductCollection(new[] { new Product("noads", 1, "USD", true), new Product("sword", 1, "USD") }) };
        Purchaser.instance.OnInitialized(s, s);
        b.Buy();
        Assert.Equal(1, PlayerPrefs.GetInt("noads"));
        // The pref is stored under registerName "sword" with Duration 3 as its value.
        Assert.Equal(3, PlayerPrefs.GetInt("sword"));
        // A non-consumable item disables its button once it is bought.
        Assert.False(b.GetComponent<Button>().interactable);
        Shown("Item has been successfully purchased !");
        var i = b.gameObject.AddComponent<DemoInventory>();
        i.Fulfill("100.gold.coins");
        i.Fulfill("x");
        Logged("You Got Money!", "Unrecognized productId \"x\"");
    }

    // Job 49: buying before the store is initialised.
    [Fact]
    public void BuyBeforeInitialisedShowsDialog()
    {
        BuyItem b = null;
        // Only one frame passes and OnInitialized is never called, so Buy must report that the
        // store is not initialized.
        Scene(() => (b = Shop().AddComponent<BuyItem>()).productID = "x");
        Engine.Frame();
        b.Buy();
        Shown("BuyProductID FAIL. Not initialized");
    }

    // Job 50: TimeUtility.FormatSeconds / FormatSeconds2.
    [Fact]
    public void FormatSeconds()
    {
        // 125.678 s is 2 min 5.678 s; the fraction is dropped, giving "02:05". 3725.5 s gives 62
        // min 5 s, because minutes are not rolled into hours.
        Assert.Equal("02:05", TimeUtility.FormatSeconds(125.678f));
        Assert.Equal("62'05\"", TimeUtility.FormatSeconds2(3725.5f));
    }

    // Job 51: CloneUtility.Clone.
    [Fact]
    public void CloneCopiesProperties()
    {
        var a = new P { A = new[] { 1, 2 }, S = "s" };
        // The clone must be a new object with its own array that holds the same values.
        var b = (P)CloneUtility.Clone(a);
        Assert.NotSame(a, b);
        Assert.NotSame(a.A, b.A);
        Assert.Equal(a.A, b.A);
        Assert.Equal("s", b.S);
        Assert.Null(b.N);
    }

    // Job 52: TextureUtility.LoadTexture.
    [Fact]
    public void LoadTextureCachesEvenNull()
    {
        var t = new Texture2D(1, 1, TextureFormat.RGBA4444, false);
        Resources.Register("t52", t);
        TextureUtility.LoadTexture("t52");
        TextureUtility.LoadTexture("n52");
        // Registering new resources under both names changes nothing: the first result for each
        // name is cached, including the null for "n52".
        Resources.Register("t52", new Texture2D(1, 1, TextureFormat.RGBA4444, false));
        Resources.Register("n52", t);
        Assert.Same(t, TextureUtility.LoadTexture("t52"));
        Assert.Null(TextureUtility.LoadTexture("n52"));
    }

    // Job 53: DebugDrawUtility.DrawLines.
    [Fact]
    public void DrawLines()
    {
        var p = new[] { Vector3.zero, Vector3.right, Vector3.up };
        // Three points give two segments per call, so there are 4 lines in all. The offset call
        // shifts each point by (1,1,1), so its first segment runs from one to (2,1,1).
        DebugDrawUtility.DrawLines(p, Color.red, 0);
        DebugDrawUtility.DrawLines(Vector3.one, p, Color.red, 0);
        Assert.Equal(4, Debug.Lines.Count);
        Assert.Equal((Vector3.right, Vector3.up, Color.red), Debug.Lines[1]);
        Assert.Equal((Vector3.one, new Vector3(2, 1, 1), Color.red), Debug.Lines[2]);
    }

    // Job 54: PerformanceTest.TestMethod and StopwatchExtensions.
    [Fact]
    public void TimesTheCode()
    {
        var w = new System.Diagnostics.Stopwatch();
        // RunTest returns the elapsed milliseconds, so a 30 ms sleep gives at least 30; an empty
        // action in RunPrintTest should stay under 9.
        Assert.InRange(w.RunTest(() => Thread.Sleep(30)), 30, 999);
        Assert.InRange(w.RunPrintTest(() => { }), 0, 9);
        PerformanceTest.TestMethod(() => Thread.Sleep(20));
        // The first log is expected to be TestMethod's line, and its 20 ms sleep gives a non-zero
        // count.
        Assert.Matches("^Time Elapsed [1-9][0-9]* miliseconds$", Debug.Logs[0]);
    }

    // Job 55: TempBool.
    [Fact]
    public void TempBoolExpires()
    {
        var b = new TempBool();
        Assert.False(b);
        // True for 0.5 s: still true at 0.4 s and false at 0.6 s; set(false) clears it at once.
        b.set(true, 0.5f);
        Engine.Run(0.4f);
        Assert.True(b);
        Engine.Run(0.2f);
        Assert.False(b);
        b.set(true, 0.5f);
        b.set(false);
        Assert.False(b);
    }

    // Job 56: DeltaTimeDebuger.
    [Fact]
    public void DeltaTimeGraph()
    {
        Scene(() =>
        {
            var g = Cam().AddComponent<DeltaTimeDebuger>();
            g.enable = true;
            g.mat = new Material();
        });
        Engine.Run(0.1f);
        Assert.Equal(12, GL.Vertices.Count);
        // After 0.1 s the graph should have 12 vertices, and the last one's y should be 5/60 to
        // four places.
        Assert.Equal(5 / 60f, GL.Vertices[11].y, 4);
    }

    // Job 57: LineCreator / LineDrawer.
    [Fact]
    public void ClickDrawsSimplifiedLine()
    {
        Scene(() =>
        {
            Cam();
            var l = Go("Line");
            l.AddComponent<LineRenderer>();
            Set(l.AddComponent<LineDrawer>(), "simplifyLine", true);
            Set(Go("C").AddComponent<LineCreator>(), "line", Engine.MakePrefab(l));
        });
        UnityEngine.Input.SetMouseButton(0, true);
        // With the button held, the mouse moves right from x=1056 to x=1344 in 96 px steps at
        // y=540, one frame per step.
        for (int i = 1; i < 5; i++)
        {
            UnityEngine.Input.mousePosition = new Vector3(960 + 96 * i, 540);
            Engine.Frame();
        }
        UnityEngine.Input.SetMouseButton(0, false);
        Engine.Frame();
        var d = Object.FindObjectOfType<LineDrawer>();
        var r = d.GetComponent<LineRenderer>();
        // All samples share one y, so simplification should keep only the two end points; 3.556 is
        // four times the first step's 0.889.
        Assert.Equal(0.889f, d.transform.position.x, 3);
        Assert.Equal(2, r.positionCount);
        Assert.Equal(3.556f, r.GetPosition(1).x, 3);
        Assert.False(d.enabled);
    }

    // Job 58: FitColliderToSpriteSize.
    [Fact]
    public void FitsColliderToSprite()
    {
        FitColliderToSpriteSize f = null;
        BoxCollider2D b = null;
        Scene(() =>
        {
            var g = Go("F");
            g.AddComponent<SpriteRenderer>().size = new Vector2(2, 1);
            b = Box(g);
            f = g.AddComponent<FitColliderToSpriteSize>();
            f.margin = new Vector2(0.25f, 0.25f);
        });
        // OnDrawGizmosSelected performs the fit. For the 2×1 sprite less a 0.25 margin, one-way
        // gives a strip 1.5 wide and 0.05 high centred at y=0.2, so its top sits at 0.225. The
        // full box is 1.5×0.5 at the origin.
        f.gameObject.SendMessage("OnDrawGizmosSelected");
        Assert.True(b.size == new Vector2(1.5f, 0.05f) && b.offset == new Vector2(0, 0.2f));
        f.oneway = false;
        f.gameObject.SendMessage("OnDrawGizmosSelected");
        Assert.True(b.size == new Vector2(1.5f, 0.5f) && b.offset == Vector2.zero);
    }

    // Job 59: d.l / d.le.
    [Fact]
    public void ShortLogs()
    {
        d.l(5);
        d.le("e");
        // d.l logs the value's string form and d.le logs its argument; both lines appear in call
        // order.
        Assert.Equal(new[] { "5", "e" }, Debug.Logs);
    }
}
