// Issue 7: a round of play in MainGame (PlayScript, MakeCube, the control panel, the camera rig).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityStandardAssets.Cameras;

public class RoundTests {
	static GameObject Scripts => GameObject.Find("Scripts");
	static GameObject Mask => GameObject.Find("MJMask0");
	static GameObject[] Children(string parent, string prefix) {
		var t = GameObject.Find(parent).transform;
		return Enumerable.Range(0, t.childCount).Select(i => t.GetChild(i).gameObject).Where(g => g.name.StartsWith(prefix)).ToArray();
	}
	static GameObject[] Tiles() => Children("MjMast", "MJ:");
	static GameObject Tile(int x, int y, int z) => Tiles().FirstOrDefault(t => t.name.EndsWith($":{x}:{y}:{z}"));
	// The free pair that MakeCube itself found (its private enPairHit fields), tile n of it.
	static GameObject Pair(int n) {
		int F(string f) => (int)typeof(MakeCube).GetField("enPairHit" + f + n, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Scripts.GetComponent<MakeCube>());
		return Tile(F("X"), F("Y"), F("Z"));
	}
	static string Names() => string.Join(" ", Tiles().Select(t => t.name).OrderBy(n => n));
	// Each tile's face: the prefab that `show` prints beside its name.
	static Dictionary<string, string> Faces() {
		int from = Play.Output.Length;
		Play.Run("show");
		return Play.Output.Substring(from).Split('\n').Select(l => l.Trim().Split(" | ")).Where(p => p[0].StartsWith("show MJ:")).ToDictionary(p => p[0].Substring(5), p => p[1]);
	}
	static void Tap(GameObject g, string wait = "1") => Play.Run("tap " + g.name, "wait " + wait);
	static float Distance => ProtectCameraFromWallClip.closestDistance1;

	// MainGame at a level, past its start (input on and the clock running from 1.25 s).
	static void Round(int level, int seed = 1) {
		MenuScript.SelLevelC = level;
		UnityEngine.Random.InitState(seed);
		Play.Start("MainGame");
		Play.Run("wait 1.5");
	}

	// The round's tiles replaced by a layout that MakeCube.StartFile reads from mjdef.txt: layers split
	// by '/', written in the tables' notation (ten 12-char rows a layer, "-" after each, "/" after the
	// tenth). A layer's first row has y = 10.
	static void LoadFile(string layout) {
		var layers = layout.Split('/').Select(l => string.Join("-\n", new[] { l }.Concat(Enumerable.Repeat("", 9)).Select(r => r.PadRight(12, '.'))) + "/");
		File.WriteAllLines("mjdef.txt", layers.Append("\"z\","));
		foreach (var t in Tiles()) UnityEngine.Object.Destroy(t);
		Scripts.SendMessage("StartFile", 0, SendMessageOptions.DontRequireReceiver);
		Play.Run("wait 2");
	}

	static void PlayOut() {
		for (int k = 0; k < 200 && MakeCube.CardAmount > 0; k++) {
			GameObject a = Pair(1), b = Pair(2);
			if (a != null && b != null) Play.Run("tap " + a.name, "wait 1", "tap " + b.name);
			Play.Run("wait 2");
		}
	}

	// A round won on a two-tile layout, its last tap `wait` seconds later.
	static void WinTwoTiles(string wait) {
		LoadFile("##");
		Play.Run("wait " + wait);
		Tap(Tile(1, 10, 0), "0.5");
		Tap(Tile(2, 10, 0), "1.5");
	}

	[Fact]
	public void RoundStartDealsTheLevelThenInputAndClock() {
		MenuScript.SelLevelC = 16;
		UnityEngine.Random.InitState(1);
		Play.Start("MainGame");
		Play.Run("wait 0.6");
		Assert.Equal(LevelRandTable1.TabDef0[1].Count(c => c == '#' || c == '@'), Tiles().Length);
		Assert.Equal(Tiles().Length, MakeCube.CardAmount);
		Assert.True(MakeCube.enPairAmounmt > 0);
		Tap(Pair(1));
		Assert.Null(Mask); // input is still off
		Tap(Pair(1));
		Assert.NotNull(Mask);
		string time = PlayScript.FinalTimeFormatted;
		Play.Run("wait 2", "show");
		Assert.NotEqual(time, PlayScript.FinalTimeFormatted);
		Assert.Contains("show GUI | - | Level:17  Best:   Wins:   Tiles:" + MakeCube.CardAmount + "(" + MakeCube.enPairAmounmt + ")  Times:" + PlayScript.FinalTimeFormatted, Play.Output);
	}

	[Fact]
	public void MatchingSelectsAndRemovesFreePairs() {
		Round(0);
		GameObject a = Pair(1), b = Pair(2), flanked = Tile(3, 6, 0);
		var faces = Faces();
		var other = new[] { Tile(1, 6, 0), Tile(12, 6, 0), Tile(1, 5, 0), Tile(12, 5, 0), Tile(6, 10, 0) }.First(t => faces[t.name] != faces[a.name]);
		Tap(a);
		Assert.True(Mask.transform.position == a.transform.position);
		Tap(other);
		Assert.True(Mask.transform.position == other.transform.position);
		Tap(flanked);
		Assert.True(Mask.transform.position == other.transform.position);
		Tap(a);
		int left = MakeCube.CardAmount;
		Tap(b);
		Assert.Equal(left - 2, MakeCube.CardAmount);
		Assert.True(a == null && b == null && Mask == null);
	}

	[Fact]
	public void HintMarksAFreePairFor10SecondsFiveTimesARound() {
		Round(0);
		Play.Run("tap pblv_f20", "wait 1");
		var marks = Children("MjMast", "DimBoxHint");
		var faces = Faces();
		Assert.Equal(2, Play.Output.Split('\n').Count(l => l.Trim() == "show DimBoxHint(Clone) | DimBox/DimBoxHint"));
		var marked = marks.Select(m => Tiles().Single(t => t.transform.position == m.transform.position).name).ToArray();
		Assert.Equal(faces[marked[0]], faces[marked[1]]);
		Play.Run("wait 9");
		Assert.Equal(2, Children("MjMast", "DimBoxHint").Length);
		Play.Run("wait 1");
		Assert.Empty(Children("MjMast", "DimBoxHint"));
		for (int i = 0; i < 4; i++) Play.Run("tap pblv_f20", "wait 1");
		Play.Run("wait 11", "tap pblv_f20", "wait 1");
		Assert.Empty(Children("MjMast", "DimBoxHint"));
		Assert.Equal(0, PlayScript.HintCount);
	}

	[Fact]
	public void ReshuffleDealsAgainThreeTimesARound() {
		Round(0);
		for (int left = 2; left >= -1; left--) {
			string before = Names();
			Play.Run("tap pblv_f10", "wait 2");
			Assert.Equal(Math.Max(left, 0), PlayScript.ReshuffleCount);
			Assert.Equal(left >= 0, before != Names());
		}
	}

	[Theory]
	[InlineData("tap pblv_f30", "tap pblv_f40")]
	[InlineData("scroll 1", "scroll -1")]
	[InlineData("key PageUp", "key PageDown")]
	[InlineData("pinch 60", "pinch -60")]
	public void ZoomMovesTheCameraWithin3To10(string closer, string farther) {
		Round(0);
		var pivot = GameObject.Find("FreeLookCameraRig/Pivot").transform;
		foreach (var (command, low, high) in new[] { (closer, 2.9f, 3f), (farther, 10f, 10.1f) }) {
			for (int i = 0; i < 60; i++) Play.Run(command, "wait 0.4");
			Assert.InRange(Distance, low, high);
			Assert.Equal(Distance, Vector3.Distance(Camera.main.transform.position, pivot.position), 3);
		}
	}

	[Fact]
	public void DragTurnsTheRig() {
		Round(0);
		var rig = GameObject.Find("FreeLookCameraRig").transform;
		Play.Run("click 360 1250", "wait 1", "drag 200 0", "wait 1"); // the drag starts where the click left the pointer
		Assert.NotEqual(0f, rig.rotation.eulerAngles.y);
	}

	[Fact]
	public void HomeGoesToTheLevelScreen() {
		Round(0);
		Play.Run("tap pblv_f00", "wait 1");
		Assert.Equal("LevelType1", Engine.SceneName);
	}

	[Fact]
	public void LastPairEndsTheRoundAndKeepsTheRecord() {
		MenuScript.SelPageC = 0;
		Round(0);
		Assert.Equal(56, MakeCube.CardAmount);
		PlayOut();
		Assert.NotNull(GameObject.Find("FinalDialog(Clone)"));
		string time = PlayScript.FinalTimeFormatted;
		Play.Run("wait 3");
		Assert.Equal(time, PlayScript.FinalTimeFormatted);
		Assert.Equal(1, PlayerPrefs.GetInt("RecordCountC0_0"));
		Assert.Equal((time, "1"), (PlayScript.RecordTimeString, PlayScript.RecordCountString));
		Play.Run("tap done_menu", "wait 1");
		Assert.Equal("LevelType1", Engine.SceneName);
		Assert.Matches(@"^Level:1 +Best:\d\d:\d\d +Wins:1$", GameObject.Find("ControlPanel/Message").GetComponent<TextMesh>().text);
	}

	// Rules of MakeCube and PlayScript that the jobs rest on.

	[Theory]
	[InlineData("####", 1, 10, 0, true)] // at a row end
	[InlineData("####", 2, 10, 0, false)] // flanked on both sides
	[InlineData("##/##", 1, 10, 0, false)] // covered by a tile above
	[InlineData("###/.@", 1, 10, 0, false)] // half-covered: the '@' above sits between it and its right neighbour
	public void WhichTilesAreFree(string layout, int x, int y, int z, bool free) {
		Round(0);
		LoadFile(layout);
		Scripts.SendMessage("SeledObject", Tile(x, y, z).name, SendMessageOptions.DontRequireReceiver);
		Play.Run("wait 0.5");
		Assert.Equal(free, Mask != null);
	}

	[Fact]
	public void NoFreePairLeftReshufflesByItself() {
		// In a row of six only the two ends are free; once the ends' pair is gone the new ends may differ.
		for (int seed = 1; seed < 30; seed++) {
			Round(0, seed);
			LoadFile("######");
			Tap(Tile(1, 10, 0));
			Tap(Tile(6, 10, 0));
			var faces = Faces();
			if (faces[Tile(2, 10, 0).name] == faces[Tile(5, 10, 0).name]) continue;
			Play.Run("wait 2");
			faces = Faces();
			Assert.Equal(faces[Tile(2, 10, 0).name], faces[Tile(5, 10, 0).name]);
			return;
		}
		Assert.Fail("no seed left the row without a free pair");
	}

	[Theory]
	[InlineData(3, "4x17 2x1")] // 70 tiles: fours, and the remainder 2 makes one pair
	[InlineData(12, "6x2 4x32")] // 140: every face four times, then pairs
	[InlineData(24, "8x7 6x27")] // 218: every face six times, then pairs
	public void TheDealGivesFacesInFours(int level, string counts) {
		Round(level);
		var byCount = Faces().Values.GroupBy(f => f).GroupBy(g => g.Count()).OrderByDescending(g => g.Key);
		Assert.Equal(counts, string.Join(" ", byCount.Select(g => g.Key + "x" + g.Count())));
	}

	[Fact]
	public void RecordRulesAndNextLevel() {
		Round(28);
		WinTwoTiles("0");
		Assert.Equal(0, PlayerPrefs.GetInt("RecordCountC0_28")); // under 5 s: not saved
		Play.Run("tap done_again", "wait 1.5");
		Assert.Equal(("MainGame", 29), (Engine.SceneName, MenuScript.SelLevelC));
		WinTwoTiles("6");
		float best = PlayerPrefs.GetFloat("RecordTimeC0_29");
		Assert.InRange(best, 8f, 10f);
		// A slower run keeps the best, a faster one replaces it; both count as wins.
		foreach (var (wait, wins, low, high) in new[] { ("10", 2, best, best), ("4", 3, 5f, best - 1f) }) {
			Host.Start("MainGame");
			Play.Run("wait 1.5");
			WinTwoTiles(wait);
			Assert.Equal(wins, PlayerPrefs.GetInt("RecordCountC0_29"));
			Assert.InRange(PlayerPrefs.GetFloat("RecordTimeC0_29"), low, high);
		}
		Play.Run("tap done_again", "wait 1");
		Assert.Equal(("LevelType1", 0), (Engine.SceneName, MenuScript.SelLevelC)); // after the 30th level
	}

	[Fact]
	public void PanelButtonsReportTheirCodes() {
		Round(0);
		foreach (var b in new[] { "pblv_panel", "pblv_f10", "pblv_f20", "pblv_f30", "pblv_f40", "pblv_f00" }) Play.Run("tap " + b, "wait 1");
		var lines = Play.Output.Split('\n').Select(l => l.Trim()).Where(l => l.StartsWith("GUI "));
		Assert.Equal(new[] { "GUI Panel", "GUI Reshuffle", "GUI Hint", "GUI ZoomIn", "GUI ZoomOut", "GUI Home" }, lines);
	}
}
