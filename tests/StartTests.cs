/*
 * Checks the Start scene: it requests ads, takes its language from the current culture, loads Menu
 * after about half a second, and handles ad flags one per frame. The constructor clears three
 * static flags, so each test starts with none pending.
 */
using System.Globalization;
using UnityEngine;

public class StartTests {
	public StartTests() { StartScript.InterstitialShowFlag = StartScript.InterstitialReloadFlag = StartScript.BannerViewReloadFlag = false; }

	/// <summary>
	/// Splitting on the line gives one more piece than its occurrences, so two matches give three
	/// pieces and a count of 2.
	/// </summary>
	static int Count(string line) => Play.Output.Split(line).Length - 1;

	// Under zh-TW (ChineseTraditional), to catch the fold of both Chinese variants into "Chinese".
	[Fact]
	public void StartRequestsAdsAndLoadsMenuInItsLanguageAfterHalfASecond() {
		// The culture is saved and then restored in finally, so other tests run under their usual
		// culture.
		var culture = CultureInfo.CurrentCulture;
		try {
			CultureInfo.CurrentCulture = new CultureInfo("zh-TW");
			Play.Start("Start");
			// At 0.4 s the scene is still Start with only the banner loaded. By 0.6 s Menu has
			// loaded and the interstitial has arrived.
			Play.Run("wait 0.4");
			Assert.Equal("Start", Engine.SceneName);
			Assert.Contains("HandleAdLoaded event received.", Play.Output);
			Assert.Equal(0, Count("HLoaded event received."));
			Play.Run("wait 0.2");
			Assert.Equal("Menu", Engine.SceneName);
			Assert.Equal(1, Count("HLoaded event received."));
			Assert.Equal("Chinese", StartScript.Langauge);
			Assert.Contains("Lang = Chinese", Play.Output);
			Assert.NotNull(GameObject.Find("MainMenuDialog/logo_zh"));
			Assert.Null(GameObject.Find("MainMenuDialog/logo_en"));
		} finally { CultureInfo.CurrentCulture = culture; }
	}

	[Fact]
	public void AdFlagsRunOneAFrameInPriorityOrder() {
		Play.Start("Start");
		Play.Run("wait 1");
		Assert.Equal("Menu", Engine.SceneName);
		int loaded = Count("HLoaded event received.");
		// Show outranks reload: the loaded interstitial shows, the reload waits a frame.
		StartScript.InterstitialShowFlag = StartScript.InterstitialReloadFlag = true;
		Host.Frames(1);
		Assert.Equal(1, Count("HandleInterstitialOpened event received"));
		Assert.Equal(1, Count("HandleInterstitialClosing event received"));
		Assert.Equal(1, Count("HandleInterstitialClosed event received"));
		// Three frames are not enough for the reloaded interstitial to arrive. It arrives only
		// after 0.1 s of game time.
		Host.Frames(3);
		Assert.Equal(loaded, Count("HLoaded event received."));
		Play.Run("wait 0.1");
		Assert.Equal(loaded + 1, Count("HLoaded event received."));
		// A reload destroys the loaded interstitial at once.
		StartScript.InterstitialReloadFlag = true;
		Host.Frames(1);
		StartScript.InterstitialShowFlag = true;
		Host.Frames(1);
		// Because the reload discarded the loaded interstitial, the show request in the next frame
		// finds nothing ready, and the opened count stays at 1.
		Assert.Contains("Interstitial is not ready yet.", Play.Output);
		Assert.Equal(1, Count("HandleInterstitialOpened event received"));
		int banners = Count("HandleAdLoaded event received.");
		StartScript.BannerViewReloadFlag = true;
		// A banner reload also takes real time: after three frames nothing new has loaded, and one
		// load has arrived by 0.1 s.
		Host.Frames(3);
		Assert.Equal(banners, Count("HandleAdLoaded event received."));
		Play.Run("wait 0.1");
		Assert.Equal(banners + 1, Count("HandleAdLoaded event received."));
	}
}
