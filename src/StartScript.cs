/*
 * Persistent ad controller built on the Google Mobile Ads plugin. It survives scene loads and
 * requests a top smart banner in Start. Half a second later it requests an interstitial and loads
 * the Menu scene. Public static flags drive the rest: Update turns a set flag into a StepCount
 * code, and that code either shows the interstitial or destroys an ad and requests a new one after
 * a 0.1 second pause. Event handlers only log and record status text.
 */
using UnityEngine;
using GoogleMobileAds.Api;

public class StartScript : MonoBehaviour {
	private BannerView bannerView;
	private InterstitialAd interstitial;
	
	/// <summary>
	/// Update polls these flags in the order InterstitialShowFlag, InterstitialReloadFlag,
	/// BannerViewReloadFlag and takes only the first set one each frame. It clears the flag it
	/// takes, so a lower flag waits for a later frame.
	/// </summary>
	public static bool BannerViewReloadFlag = false;
	public static bool InterstitialShowFlag = false;
	public static bool InterstitialReloadFlag= false;

	bool CheckInterstitialFlag = false;
	public static bool ReqInterstitialFlag = false;

	private bool bannerViewShowFlag = false;
	
	private static string APP_ID = "YOUR_BANNER_AD_UNIT_ID";
	private static string APP_INTER_ID = "YOUR_INTERSTITIAL_AD_UNIT_ID";

	private static string DEVICE_ID = string.Empty;

	//******************************
	//===[ Public Language ] ===
	public static string Langauge;
	
	/// <summary>
	/// Seconds until Start1 runs. It is counted down only while positive.
	/// </summary>
	private float StartTime = 0.5f;
	/// <summary>
	/// Pause counter inside a step sequence. Update decrements it only while it is zero or more, so
	/// it settles just below zero.
	/// </summary>
	private float StepTime = 0;
	/// <summary>
	/// Step code: 2000 shows the interstitial, 2100 to 2101 reloads the interstitial and 3100 to
	/// 3101 reloads the banner. The code one past a sequence's last step, like the initial 0,
	/// matches no case and leaves Update idle.
	/// </summary>
	private int StepCount = 0;
	
	private static string outputMessage = string.Empty;
	/// <summary>
	/// Write-only: status text can be set through this property but not read back.
	/// </summary>
	public static string OutputMessage {
		set { outputMessage = value; }
	}
	void Awake() {
		// Keeps this object, with its ads and its Update polling, alive across the
		// Application.LoadLevel call in Start1.
		DontDestroyOnLoad(this);
		// Stores the SystemLanguage name as a string and folds both Chinese variants into
		// "Chinese".
		Langauge = Application.systemLanguage.ToString();
		if ((Langauge == "ChineseTraditional") || (Langauge == "ChineseSimplified") ) { Langauge = "Chinese"; }
		
	}
	void Start () {
		outputMessage = "Start";
		CheckInterstitialFlag = false;
		// The banner request starts at once. The interstitial request follows from Start1 once
		// StartTime runs out.
		RequestBanner();
	}
	/// <summary>
	/// Runs once, from Update. It starts the interstitial load before switching scene, and the
	/// surviving object holds the ad.
	/// </summary>
	void Start1() {
		Debug.Log ("Start1  ");
		RequestInterstitial();
		Application.LoadLevel("Menu");

	}
	// Update is called once per frame
	void Update () {		
		// StartTime is only decremented while positive, so Start1 fires exactly once, on the frame
		// the countdown crosses zero.
		if(StartTime>0) {
			StartTime-= Time.deltaTime;
			if(StartTime<=0) {
				Start1();
			}
		}
		
		// A new flag overwrites StepCount even mid-sequence. For example, BannerViewReloadFlag
		// arriving at step 2101 jumps to 3100, and the pending interstitial request is dropped.
		if(InterstitialShowFlag) { StepCount = 2000; InterstitialShowFlag = false; }
		else if(InterstitialReloadFlag) { StepCount = 2100; InterstitialReloadFlag = false; }
		else if(BannerViewReloadFlag) { StepCount = 3100; BannerViewReloadFlag = false; }
		if(StepTime>=0) {StepTime -= Time.deltaTime;}

		switch(StepCount) {
        case 1000:
            StepTime = 0.1f;
            ++StepCount;
            break;
        case 1001:
            if(StepTime>0) { break; ;}
            ++StepCount;
            break;
			
		case 2000:
			++StepCount;
			ShowInterstitial1();break;
		// Reload trace: 2100 sets StepTime to 0.1, destroys the old ad and moves to 2101. 2101
		// breaks each frame until StepTime is spent, then requests a new ad and moves to 2102,
		// which matches nothing.
		case 2100:
			StepTime = 0.1f;
			++StepCount;
			if(interstitial!=null) {
				outputMessage = "interstitial.Destroy";
				interstitial.Destroy();}
			break;
		case 2101:
			if(StepTime>0) {break;}
			++StepCount;
			RequestInterstitial();break;
			
		// Same pause-then-request pattern for the banner, ending at 3102.
		case 3100:
			StepTime = 0.1f;
			++StepCount;
			if(bannerView!=null) {bannerView.Destroy();}
			break;
		case 3101:
			if(StepTime>0) {break;}
			++StepCount;
			RequestBanner();break;		
			
			
		} //end switch
	}
	
	void OnGUI() {
	}

	/// <summary>
	/// Builds a new top smart banner on each call and subscribes all six handlers before LoadAd.
	/// The field is overwritten; step 3100 destroys the previous banner before this runs.
	/// </summary>
	private void RequestBanner()
	{
		bannerView = new BannerView(APP_ID, AdSize.SmartBanner, AdPosition.Top);		
		bannerView.AdLoaded += HandleAdLoaded;
		bannerView.AdFailedToLoad += HandleAdFailedToLoad;
		bannerView.AdOpened += HandleAdOpened;
		bannerView.AdClosing += HandleAdClosing;
		bannerView.AdClosed += HandleAdClosed;
		bannerView.AdLeftApplication += HandleAdLeftApplication;
		bannerView.LoadAd(createAdRequest());
	}
	
	/// <summary>
	/// Replaces the interstitial field with a new ad and starts loading it. ShowInterstitial1 can
	/// show it only once IsLoaded reports true.
	/// </summary>
	private void RequestInterstitial()
	{
		outputMessage = "RequestInterstitial";
		// Initialize an InterstitialAd.
		interstitial = new InterstitialAd(APP_INTER_ID);
		interstitial.AdLoaded += HandleInterstitialLoaded;
		interstitial.AdFailedToLoad += HandleInterstitialFailedToLoad;
		interstitial.AdOpened += HandleInterstitialOpened;
		interstitial.AdClosing += HandleInterstitialClosing;
		interstitial.AdClosed += HandleInterstitialClosed;
		interstitial.AdLeftApplication += HandleInterstitialLeftApplication;
		interstitial.LoadAd(createAdRequest());
	}
	
	/// <summary>
	/// Every banner and interstitial request is built here, with the simulator and DEVICE_ID marked
	/// as test devices.
	/// </summary>
	private AdRequest createAdRequest()
	{
		return new AdRequest.Builder()
			.AddTestDevice(AdRequest.TestDeviceSimulator)
				.AddTestDevice(DEVICE_ID)
				.Build();
	}

	/// <summary>
	/// Shows the interstitial only if it has finished loading. Otherwise it records that it is not
	/// ready, and the step sequence has already moved on without a retry.
	/// </summary>
	void ShowInterstitial1() {
		if (interstitial.IsLoaded())
		{
			outputMessage = "Interstitial is ready.";
			interstitial.Show();
		}
		else
		{
			print("Interstitial is not ready yet.");
			outputMessage = "Interstitial is not ready yet.";
			
		}
	}
	
#region Banner callback handlers
	
	/// <summary>
	/// Banner handlers only print to the console.
	/// </summary>
	public void HandleAdLoaded(object sender, System.EventArgs args)
	{
		print("HandleAdLoaded event received.");
	}
	
	public void HandleAdFailedToLoad(object sender, AdFailedToLoadEventArgs args)
	{
		print("HandleFailedToReceiveAd event received with message: " + args.Message);
	}
	
	public void HandleAdOpened(object sender, System.EventArgs args)
	{
		print("HandleAdOpened event received");
	}
	
	void HandleAdClosing(object sender, System.EventArgs args)
	{
		print("HandleAdClosing event received");
	}
	
	public void HandleAdClosed(object sender, System.EventArgs args)
	{
		print("HandleAdClosed event received");
	}
	
	public void HandleAdLeftApplication(object sender, System.EventArgs args)
	{
		print("HandleAdLeftApplication event received");
	}
	
#endregion
	
#region Interstitial callback handlers
	
	/// <summary>
	/// Interstitial handlers print, and all except failed-to-load and left-application also set
	/// outputMessage.
	/// </summary>
	public void HandleInterstitialLoaded(object sender, System.EventArgs args)
	{
		print("HLoaded event received.");
		outputMessage = "ILoaded event received.";
	}
	
	public void HandleInterstitialFailedToLoad(object sender, AdFailedToLoadEventArgs args)
	{
		print("HandleInterstitialFailedToLoad event received with message: " + args.Message);
	}
	
	public void HandleInterstitialOpened(object sender, System.EventArgs args)
	{
		print("HandleInterstitialOpened event received");
		outputMessage = "HandleInterstitialOpened event received.";
	}
	
	void HandleInterstitialClosing(object sender, System.EventArgs args)
	{
		print("HandleInterstitialClosing event received");
		outputMessage = "HIClosing event received";
	}
	
	public void HandleInterstitialClosed(object sender, System.EventArgs args)
	{
		print("HandleInterstitialClosed event received");
		outputMessage = "andleInterstitialClosed event received.";
	}
	
	public void HandleInterstitialLeftApplication(object sender, System.EventArgs args)
	{
		print("HandleInterstitialLeftApplication event received");
	}
	
#endregion

}
