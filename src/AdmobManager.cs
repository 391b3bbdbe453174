/*
 * Keeps one persistent ad manager that starts the Google Mobile Ads SDK, loads a banner, an
 * interstitial and a rewarded video, and lets other scripts show them through the static instance.
 * Awake reads the "noads" player preference, keeps the first manager and destroys later ones, then
 * initializes the SDK with the selected IDs before any ad is requested. The rewarded video is
 * always requested, but the banner, the interstitial and the scene-unload hook are only set up
 * when ads are enabled. On each scene unload the banner and interstitial are destroyed and
 * requested again, and a closed rewarded video triggers a reload so the next show has content.
 */
using System;
using UnityEngine;
using GoogleMobileAds.Api;
using UnityEngine.SceneManagement;

public class AdmobManager : MonoBehaviour
{
    /// <summary>
    /// Backing field for instance; the first manager sets it in Awake, so later copies can detect
    /// it and destroy themselves.
    /// </summary>
    private static AdmobManager _instance;
    /// <summary>
    /// Set from the "noads" preference in Awake; when true, Awake skips the banner, the
    /// interstitial and the unload hook, so ShowBanner and ShowIntersticial find nothing to show.
    /// </summary>
    public bool disableAds;
    private BannerView bannerView;
    public AdPosition BannerPosition = AdPosition.Bottom;
    /// <summary>
    /// An x of -1 makes RequestBanner place the banner by BannerPosition; any other pair is scaled
    /// by the screen size into a pixel position.
    /// </summary>
    public Vector2Int BannerAnchorPosition = new Vector2Int(-1, -1);
    private InterstitialAd interstitialAd;
    private RewardBasedVideoAd rewardBasedVideo;
    public delegate void RewardDelegate(System.Object sender, Reward args);
    /// <summary>
    /// Ad unit IDs for one platform, edited in the Inspector; the manager holds one set per
    /// platform and reads the active one through AdIDs.
    /// </summary>
    [System.Serializable]
    public class PlatformAdUnit
    {
        [SerializeField]
        public string appID = "ca-app-pub-XXXXXXXXXXXXXXXX~XXXXXXXXXX";
        [SerializeField]
        public string bannerID = "ca-app-pub-3940256099942544/6300978111";
        [SerializeField]
        public string interstitialID = "ca-app-pub-3940256099942544/1033173712";
        [SerializeField]
        public string rewardedVideoID = "ca-app-pub-3940256099942544/5224354917";
    }
    [SerializeField]
    private PlatformAdUnit AndroidAdIDs;
    [SerializeField]
    private PlatformAdUnit IOSAdIDs;
    /// <summary>
    /// Assigned in Awake before MobileAds.Initialize; every request method reads its IDs from here,
    /// so it must be set before any of them runs.
    /// </summary>
    private PlatformAdUnit AdIDs;
    public static AdmobManager instance
    {
        get
        {
            // Creates the manager from the "AdmobManager" prefab in Resources when none is
            // registered; Awake on the new object runs during Instantiate, and its component is
            // then stored here.
            if (_instance == null)
            {
                GameObject prefab = (GameObject)Resources.Load("AdmobManager");
                GameObject sceneObject = Instantiate(prefab);
                _instance = sceneObject.GetComponent<AdmobManager>();
                print("AdmobManager não estava presente na cena, então foi carregado a versão padrão que está na pasta resources");
            }
            return _instance;
        }
        set
        {
            _instance = value;
        }
    }
    void Awake()
    {
        // Any positive stored "noads" value disables banner and interstitial ads; a missing key or
        // zero leaves disableAds as set in the Inspector.
        if (PlayerPrefs.HasKey("noads"))
        {
            if (PlayerPrefs.GetInt("noads") > 0)
            {
                disableAds = true;
            }
        }
        // A registered manager whose object still exists wins and this new one is destroyed, so a
        // single set of loaded ads is kept across scenes.
        if (_instance != null && _instance.gameObject != null)
        {
            print("Já havia um admob manager na cena, portanto este será destruído");
            Destroy(this.gameObject);
        }
        else
        {
            _instance = this;
            AdIDs = AndroidAdIDs;
            print("Inicializando ADMOB");
            instance = this;

            // The SDK has to be initialized before the request calls below.
            MobileAds.Initialize(AdIDs.appID);

            // Requested before the disableAds check, so rewarded videos stay available even when
            // ads are disabled.
            RequestRewardBasedVideo();
            if (disableAds) return;
            RequestBanner(BannerAnchorPosition.x, BannerAnchorPosition.y);

            RequestIntersticial();
            // Only subscribed when ads are enabled; CloseAllAds then replaces the banner and
            // interstitial on each scene unload.
            SceneManager.sceneUnloaded += CloseAllAds;
        }
    }
    public void ShowBanner()
    {
        print("ShowBanner");
        // bannerView stays null when ads are disabled, because Awake then never calls
        // RequestBanner.
        if (bannerView != null)
        {
            print("bannerView estava carregado");
            this.bannerView.Show();
        }
        else
        {
            print("nao carregou o bannerView ou tem noads");
        }

    }
    public void ShowIntersticial()
    {
        print("ShowIntersticial");
        // Shows only when an interstitial exists and has finished loading; otherwise the call only
        // logs.
        if (interstitialAd != null && interstitialAd.IsLoaded())
        {
            print("estava carregado o intersticial");
            this.interstitialAd.Show();
        }
        else
        {
            print("nao carregou o intersticial ou tem noads");
        }
    }
    public void DestroyInterstitial()
    {
        interstitialAd.Destroy();
        print("intersticial destruido");
    }
    public void DestroyBanner()
    {
        bannerView.Destroy();
        print("banner destruido");
    }
    public void RequestIntersticial()
    {
        print("RequestIntersticial");
        // Initialize an InterstitialAd.
        this.interstitialAd = new InterstitialAd(AdIDs.interstitialID);
        // Create an empty ad request.
        AdRequest request = new AdRequest.Builder().Build();
        this.interstitialAd.OnAdFailedToLoad += HandleIntersticialFailedToLoad;
        this.interstitialAd.OnAdLoaded += this.HandleIntersticialLoaded;
        this.interstitialAd.LoadAd(request);
    }

    public void ShowRewardedVideo()
    {
        print("ShowRewardedVideo");
        // rewardBasedVideo is assigned in Awake through RequestRewardBasedVideo, so this expects
        // Awake to have run first.
        if (rewardBasedVideo.IsLoaded())
        {
            print("RewardedVideo estava carregado");
            rewardBasedVideo.Show();
        }
        else
        {
            print("RewardedVideo não estava carregado ou o noads impediu sua view");
        }
    }
    /// <summary>
    /// Returns false without subscribing when no video is loaded; otherwise the callback is
    /// attached and the video shown.
    /// </summary>
    public bool ShowRewardedVideo(EventHandler<Reward> OnAdRewarded)
    {
        print("ShowRewardedVideo");
        if (rewardBasedVideo.IsLoaded())
        {
            EventHandler<Reward> once = null;
            // The wrapper removes itself before calling the callback, so the callback runs for
            // this reward only and is not carried over to later videos.
            once = (sender, args) => { rewardBasedVideo.OnAdRewarded -= once; OnAdRewarded(sender, args); };
            rewardBasedVideo.OnAdRewarded += once;
            rewardBasedVideo.Show();
            return true;
        }
        else
        {
            return false;
        }
    }
    public void RequestBanner(int x = -1, int y = -1)
    {
        print("RequestBanner");
        // Only x is checked: -1 places the banner at BannerPosition; otherwise x and y multiply
        // the screen size, so (0, 1) gives the pixel position (0, Screen.height).
        if (x == -1)
        {
            bannerView = new BannerView(AdIDs.bannerID, AdSize.SmartBanner, BannerPosition);
        }
        else
        {
            bannerView = new BannerView(AdIDs.bannerID, AdSize.SmartBanner, x * Screen.width, y * Screen.height);
        }


        // Create an empty ad request.
        AdRequest request = new AdRequest.Builder().Build();

        // Load the banner with the request.
        bannerView.LoadAd(request);

        bannerView.OnAdLoaded += OnBannerLoaded;
        bannerView.OnAdFailedToLoad += HandleBannerFailedToLoad;


    }
    public void OnBannerLoaded(object sender, EventArgs args)
    {
        print("Carregou o banner");
    }
    public void OnIntersticialLoaded(object sender, EventArgs args)
    {
        print("Carregou o intersticial");
    }
    public void OnVideoLoaded(object sender, EventArgs args)
    {
        print("Carregou o video");
        // Closes the panel with this name once a video has loaded.
        CallablePanel.Close("Waiting to Load Ads");
    }
    public void RequestRewardBasedVideo()
    {

        // Get singleton reward based video ad reference.
        rewardBasedVideo = RewardBasedVideoAd.Instance;

        // Called when an ad request has successfully loaded.
        rewardBasedVideo.OnAdLoaded += HandleRewardBasedVideoLoaded;
        // Called when an ad request failed to load.
        rewardBasedVideo.OnAdFailedToLoad += HandleRewardBasedVideoFailedToLoad;
        // Called when an ad is shown.
        rewardBasedVideo.OnAdOpening += HandleRewardBasedVideoOpened;
        // Called when the ad starts to play.
        rewardBasedVideo.OnAdStarted += HandleRewardBasedVideoStarted;
        // Called when the user should be rewarded for watching a video.
        rewardBasedVideo.OnAdRewarded += HandleRewardBasedVideoRewarded;
        // Called when the ad is closed.
        rewardBasedVideo.OnAdClosed += HandleRewardBasedVideoClosed;
        // Called when the ad click caused the user to leave the application.
        rewardBasedVideo.OnAdLeavingApplication += HandleRewardBasedVideoLeftApplication;

        // Create an empty ad request.
        AdRequest request = new AdRequest.Builder().Build();

        // Load the rewarded video ad with the request.
        this.rewardBasedVideo.LoadAd(request, AdIDs.rewardedVideoID);
    }

    public void HandleRewardBasedVideoLoaded(object sender, EventArgs args)
    {
        MonoBehaviour.print("HandleRewardBasedVideoLoaded event received");
    }

    public void HandleRewardBasedVideoFailedToLoad(object sender, AdFailedToLoadEventArgs args)
    {
        MonoBehaviour.print("Reward Based Video Failed To Load event received with message: " + args.Message);
    }
    public void HandleBannerFailedToLoad(object sender, AdFailedToLoadEventArgs args)
    {
        MonoBehaviour.print("BannerFailed To Load event received with message: " + args.Message);
    }
    public void HandleIntersticialFailedToLoad(object sender, AdFailedToLoadEventArgs args)
    {
        MonoBehaviour.print("Intersticial Failed To Load event received with message: " + args.Message);
    }
    public void HandleIntersticialLoaded(object sender, EventArgs args)
    {
        MonoBehaviour.print("Intersticial Loaded event received with message: " + args.ToString());
    }
    public void HandleRewardBasedVideoOpened(object sender, EventArgs args)
    {
        MonoBehaviour.print("HandleRewardBasedVideoOpened event received");
    }

    public void HandleRewardBasedVideoStarted(object sender, EventArgs args)
    {
        MonoBehaviour.print("HandleRewardBasedVideoStarted event received");
    }

    public void HandleRewardBasedVideoClosed(object sender, EventArgs args)
    {
        // Loads the next rewarded video as soon as the current one closes, so a later
        // ShowRewardedVideo can find one ready.
        this.rewardBasedVideo.LoadAd(new AdRequest.Builder().Build(), AdIDs.rewardedVideoID);
    }

    /// <summary>
    /// args carries the reward type and amount; this handler only logs them, and callers that need
    /// the reward pass a callback to the ShowRewardedVideo overload.
    /// </summary>
    public void HandleRewardBasedVideoRewarded(object sender, Reward args)
    {
        string type = args.Type;
        double amount = args.Amount;
        MonoBehaviour.print("HandleRewardBasedVideoRewarded event received for " + amount.ToString() + " " + type);
    }

    public void HandleRewardBasedVideoLeftApplication(object sender, EventArgs args)
    {
        MonoBehaviour.print("HandleRewardBasedVideoLeftApplication event received");
    }

    /// <summary>
    /// Scene-unload handler: the old scene's banner and interstitial are destroyed before new ones
    /// are requested.
    /// </summary>
    public void CloseAllAds(Scene current)
    {
        print("Fechando os banners da cena " + current.name);
        DestroyBanner();
        DestroyInterstitial();
        // A manager destroyed with the scene lets go of the event; one that stays loads new ads.
        if (this == null)
        {
            SceneManager.sceneUnloaded -= CloseAllAds;
            return;
        }
        RequestBanner(BannerAnchorPosition.x, BannerAnchorPosition.y);
        RequestIntersticial();
    }
}
