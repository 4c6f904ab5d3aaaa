// Stand-in for the ad network's Unity plug-in (GoogleMobileAds.Api).
// There is no ads service here: every request loads a blank ad at once.
using System;

namespace GoogleMobileAds.Api {
	// Public only because the public ad classes derive from it; nothing outside this file can subclass it.
	public abstract class AdBase {
		protected bool loaded;
		internal AdBase() { }
#pragma warning disable CS0067 // a blank ad never fails to load nor leaves the application
		public event EventHandler<EventArgs> AdLoaded, AdOpened, AdClosing, AdClosed, AdLeftApplication;
		public event EventHandler<AdFailedToLoadEventArgs> AdFailedToLoad;
#pragma warning restore CS0067
		public void LoadAd(AdRequest request) { loaded = true; AdLoaded?.Invoke(this, EventArgs.Empty); }
		public void Destroy() { loaded = false; }
		protected void RaiseShown() {
			AdOpened?.Invoke(this, EventArgs.Empty);
			AdClosing?.Invoke(this, EventArgs.Empty);
			AdClosed?.Invoke(this, EventArgs.Empty);
		}
	}

	public class BannerView : AdBase {
		public BannerView(string adUnitId, AdSize size, AdPosition position) { }
	}

	public class InterstitialAd : AdBase {
		public InterstitialAd(string adUnitId) { }
		public bool IsLoaded() => loaded;
		// An interstitial shows once; it is unloaded before the events so a handler may load it again.
		public void Show() { if (!loaded) return; loaded = false; RaiseShown(); }
	}

	public class AdRequest {
		public const string TestDeviceSimulator = "SIMULATOR";
		public class Builder {
			public Builder AddTestDevice(string deviceId) => this;
			public AdRequest Build() => new AdRequest();
		}
	}

	public class AdSize {
		public static readonly AdSize SmartBanner = new AdSize();
	}

	public enum AdPosition { Top }

	public class AdFailedToLoadEventArgs : EventArgs {
		public string Message;
	}
}
