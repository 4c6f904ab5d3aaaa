/*
 * Drives the Menu scene through Play commands. It checks the logo language, the help dialog, the
 * play button's scene change, the menu animation, the promotion banner, and the menu's behaviour
 * when the promotion host cannot be reached. StartMenu resets the statics the menu reads before
 * each start, so no test depends on what an earlier one left behind.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using UnityEngine;

public class MenuTests {
	const string Url = "https://example.com/more-games"; // the stand-in's reply (Promotion/promotion.json)

	/// <summary>
	/// SelModernMode and BannerViewReloadFlag are reset here so that later checks for 2 and true
	/// prove the play tap set them.
	/// </summary>
	static void StartMenu() {
		StartScript.Langauge = "English";
		StartScript.BannerViewReloadFlag = false;
		MenuScript.SelModernMode = 0;
		Play.Start("Menu");
	}

	static bool Shows(string name) => GameObject.Find(name) != null;

	[Fact]
	public void PlayPressesThenLoadsLevelType1AndHelpOpensAndCloses() {
		StartMenu();
		Play.Run("wait 0.5");
		Assert.True(Shows("MainMenuDialog/logo_en"));
		Assert.False(Shows("MainMenuDialog/logo_zh"));
		Play.Run("tap pb_help", "wait 0.3");
		Assert.True(Shows("HelpDialog"));
		// The 0.3 s and 0.2 s waits place this click at the end of that hold.
		Play.Run("wait 0.2", "click 10 10"); // a press on help holds clicks back 0.5 s
		Assert.False(Shows("HelpDialog"));
		Play.Run("wait 0.5", "tap pb_play");
		// The button hides right after the tap and returns within 0.1 s, while the scene is still
		// Menu. The load follows after about 0.2 s more.
		Assert.False(Shows("MainMenuDialog/pb_play"));
		Play.Run("wait 0.1");
		Assert.True(Shows("MainMenuDialog/pb_play"));
		Assert.Equal("Menu", Engine.SceneName);
		Play.Run("wait 0.2");
		Assert.Equal("LevelType1", Engine.SceneName);
		Assert.Equal(2, MenuScript.SelModernMode);
		Assert.True(StartScript.BannerViewReloadFlag);
	}

	[Fact]
	public void AnimationBuildsTheStackAroundItsTargetAndSwingsBothWays() {
		StartMenu();
		var target = GameObject.Find("MenuStack").transform.position;
		var camera = GameObject.Find("MenuAniCamera").transform;
		// The camera's angle about the target in the x-y plane, in degrees.
		double Angle() { var d = camera.position - target; return Math.Atan2(d.y, d.x) * 180 / Math.PI; }
		Play.Run("wait 5", "show");
		var layout = LevelTable0.TabDef0[1];
		// Only the layout text before its first 'z' is counted, and that count must equal the
		// number of Mjbox_ objects shown.
		int tiles = layout.Substring(0, layout.IndexOf('z')).Count(c => c == '#' || c == '@');
		Assert.Equal(tiles, Play.Output.Split('\n').Count(l => l.StartsWith("show Mjbox_")));
		// childCubeObj is private, so it is read by reflection, and only its first `tiles` entries
		// are checked.
		var built = (GameObject[])typeof(MenuAniProc).GetField("childCubeObj", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(camera.GetComponent<MenuAniProc>());
		Assert.All(built.Take(tiles), t => Assert.True(Vector3.Distance(t.transform.position, target) < 3f));
		double a5 = Angle();
		Play.Run("wait 5");
		double a10 = Angle();
		Play.Run("wait 4");
		// The angle must rise by more than 20 degrees from 5 s to 10 s and then fall by more than
		// 20 by 14 s.
		Assert.True(a10 > a5 + 20, a5 + " -> " + a10);
		Assert.True(Angle() < a10 - 20, a10 + " -> " + Angle());
	}

	[Fact]
	public void BannerLaidOutAtTheBottomOpensTheUrlInPortraitAndLandscape() {
		StartMenu();
		Play.Run("wait 0.5");
		Assert.Contains("enable = 1picture = banner.pngurl = " + Url, Play.Output);
		Assert.Contains("pictureP = 640 160", Play.Output);
		// In portrait the banner is 160 pixels high, so a click at y 200 misses it and one at y 80
		// opens the URL.
		Play.Run("click 360 200", "wait 0.1");
		Assert.DoesNotContain("OpenURL", Play.Output);
		Play.Run("click 360 80", "wait 0.1");
		Assert.Contains("OpenURL " + Url, Play.Output);

		StartMenu();
		Screen.SetResolution(1280, 720, false);
		Play.Run("wait 0.5");
		Assert.Contains("pictureL = 576 144 352 576", Play.Output);
		// The landscape banner is 144 high, so y 72 falls inside it.
		Play.Run("click 640 72", "wait 0.1");
		Assert.Contains("OpenURL " + Url, Play.Output);
	}

	[Fact]
	public void MenuStillWorksWithTheServerUnreachable() {
		string host = Play.Server.Host;
		// Binding port 0 gets a free loopback port. Stopping the listener leaves nothing there, so
		// the menu's request fails.
		var free = new TcpListener(IPAddress.Loopback, 0);
		free.Start();
		int port = ((IPEndPoint)free.LocalEndpoint).Port;
		free.Stop();
		Environment.SetEnvironmentVariable("PROMOTION_HOST", "http://127.0.0.1:" + port);
		try {
			StartMenu();
			Play.Run("wait 0.5");
			Assert.Contains("Error:", Play.Output);
			Play.Run("tap pb_play", "wait 0.5");
			Assert.Equal("LevelType1", Engine.SceneName);
		} finally {
			Environment.SetEnvironmentVariable("PROMOTION_HOST", host);
		}
	}
}
