/*
 * Drives the two level-select scenes through Play scripts and checks the page labels, the tile
 * count of each built preview, page wrapping, the taps that start MainGame and the record text
 * read from PlayerPrefs. Each test first resets the MenuScript and StartScript statics through
 * StartAt, then asserts on objects found by path under ControlPanel or a SubLevelDialog.
 */
using System.Linq;
using UnityEngine;

// Screen (360, 640) is world (0, 0); a preview is tapped within world y -2.5..3.
public class LevelSelectTests {
	/// <summary>
	/// These statics outlive a scene, so each test resets the page, theme, chosen level and both ad
	/// flags before starting; SelLevelC starts at -1, outside 0..29, so a later assert shows that a
	/// tap set it.
	/// </summary>
	static void StartAt(string scene, int page) {
		MenuScript.SelPageC = page;
		MenuScript.SelThemes = 0;
		MenuScript.SelLevelC = -1;
		StartScript.InterstitialShowFlag = StartScript.BannerViewReloadFlag = false;
		Play.Start(scene);
	}

	static string Label() => GameObject.Find("ControlPanel/Message").GetComponent<TextMesh>().text;
	static string Preview(int i) => GameObject.Find("SubLevelDialog" + i + "/Canvas1/Text").GetComponent<UnityEngine.UI.Text>().text;
	static int Built(int i) => GameObject.Find("SubLevelDialog" + i + "/BoxGroup0").transform.childCount;
	// Tiles of a level's layout (0-based level).
	static int Tiles(int level) {
		// Levels 0 to 14 come from the first table and later ones from the second, offset by 15,
		// so level 20 reads TabDef0[5]; only '#' and '@' before the 'z' end mark count as tiles.
		var layout = level < 15 ? LevelRandTable0.TabDef00[level] : LevelRandTable1.TabDef0[level - 15];
		return layout.Substring(0, layout.IndexOf('z')).Count(c => c == '#' || c == '@');
	}

	[Fact]
	public void LevelType1BuildsThePageLevelAndATapOnItStartsIt() {
		StartAt("LevelType1", 20);
		Play.Run("wait 1");
		Assert.Equal("Level:21", Label());
		Assert.Equal(Tiles(20), Built(0));
		// The preview camera has slid up to 2 below the stack.
		var target = GameObject.Find("SubLevelDialog0/TargetObj1").transform.position;
		Assert.Equal(target.y - 2f, GameObject.Find("SubLevelDialog0/L1 Camera").transform.position.y, 3);
		// The screen centre maps to world origin, inside the tap band, so this taps the page's one
		// preview.
		Play.Run("click 360 640");
		Assert.Equal("MainGame", Engine.SceneName);
		Assert.Equal(20, MenuScript.SelLevelC);
		Assert.True(StartScript.InterstitialShowFlag);
	}

	[Fact]
	public void LevelRandBuildsThreePreviewsATapStartsOneAndRandomPicksALevel() {
		StartAt("LevelRand", 3);
		Play.Run("wait 0.5");
		for (int i = 0; i < 3; i++) {
			Assert.Equal("Level:" + (10 + i) + "  Wins:0", Preview(i));
			Assert.Equal(Tiles(9 + i), Built(i));
		}
		// Page 3 shows 0-based levels 9 to 11, and a tap right of centre at x 560 gives 11, the
		// third preview.
		Play.Run("click 560 640");
		Assert.Equal("MainGame", Engine.SceneName);
		Assert.Equal(11, MenuScript.SelLevelC);
		Assert.True(StartScript.BannerViewReloadFlag);

		StartAt("LevelRand", 0);
		Play.Run("wait 0.5", "tap pblv_random", "wait 0.3");
		Assert.Equal("MainGame", Engine.SceneName);
		Assert.InRange(MenuScript.SelLevelC, 0, 29);
	}

	[Fact]
	public void PagingWrapsBothWaysAndHomeAndEscapeGoToMenu() {
		StartAt("LevelType1", 0);
		Play.Run("wait 0.5", "tap pblv_left", "wait 0.3");
		// Going left from the first page wraps round to the last level, 30.
		Assert.Equal("Level:30", Label());
		Assert.Equal(Tiles(29), Built(0));
		Play.Run("tap pblv_right", "wait 0.3");
		Assert.Equal("Level:1", Label());
		Play.Run("key Escape");
		Assert.Equal("Menu", Engine.SceneName);

		StartAt("LevelRand", 0);
		Play.Run("wait 0.5", "tap pblv_left", "wait 0.3");
		Assert.Equal(new[] { "Level:28  Wins:0", "Level:29  Wins:0", "Level:30  Wins:0" }, new[] { Preview(0), Preview(1), Preview(2) });
		Play.Run("tap pblv_right", "wait 0.3");
		Assert.Equal("Level:1  Wins:0", Preview(0));
		Play.Run("tap pblv_home", "wait 0.3");
		Assert.Equal("Menu", Engine.SceneName);
	}

	[Fact]
	public void RecordLabelShowsBestFromFiveSecondsWithHoursFoldedIntoMinutes() {
		void Records() {
			PlayerPrefs.SetFloat("RecordTimeC0_0", 4.9f);
			PlayerPrefs.SetInt("RecordCountC0_0", 2);
			PlayerPrefs.SetFloat("RecordTimeC0_1", 3723f);
			PlayerPrefs.SetInt("RecordCountC0_1", 7);
		}
		StartAt("LevelType1", 0);
		Records();
		Play.Run("wait 0.5");
		Assert.Equal("Level:1", Label());
		Play.Run("tap pblv_right", "wait 0.3");
		// 3723 seconds is 1 h 2 min 3 s, and the hour folds into the minutes as 62:03.
		Assert.Equal("Level:2   Best:62:03  Wins:7", Label());

		StartAt("LevelRand", 0);
		Records();
		Play.Run("wait 0.5");
		Assert.Equal("Level:1  Wins:2", Preview(0));
		Assert.Equal("Level:2  Wins:7  Best:62:03", Preview(1));
	}
}
